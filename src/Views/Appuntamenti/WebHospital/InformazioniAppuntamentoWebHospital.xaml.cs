/*
 * Lets the user start rescheduling an appointment from its details page. The constructor keeps a
 * copy of the given appointment response and the contact. When a tapped item has its rescheduling
 * flag set and the user confirms, the copy is filled with the contact's name and only that item. A
 * rescheduling view model then loads the first availability, and a confirmation page bound to it
 * is pushed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.ViewModels.Spostamento.WebHospital;
using AlleLin.Views.Prenotazione.WebHospital;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Appuntamenti.WebHospital
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformazioniAppuntamentoWebHospital : ContentPage
    {
        /// <summary>
        /// Shared across taps: each confirmed tap overwrites its list and name fields before
        /// handing it to the view model.
        /// </summary>
        private ResponseAppuntamenti appuntamentoOld;
        private DatiUtenza contatto;

        public InformazioniAppuntamentoWebHospital(ResponseAppuntamenti appuntamento, DatiUtenza contatto)
        {
            InitializeComponent();

            this.contatto = contatto;

            appuntamentoOld = new ResponseAppuntamenti();
            appuntamentoOld.CopiaResponseSenzaListAppuntamenti(appuntamento);

            if (appuntamentoOld != null)
            {
                appuntamentoOld.appuntamenti = null;
            }
        }

        private async void ListaInformazioniAppuntamento_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                ListAppuntamenti ListaInformazioniAppuntamento = e.ItemData as ListAppuntamenti;
                if (ListaInformazioniAppuntamento != null)
                {
                    if (ListaInformazioniAppuntamento.abilitaSpostamento == true)
                    {
                        var dialog = await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.DomandaAvviareProceduraSpostamento, true).ConfigureAwait(true);
                        if (dialog == true)
                        {
                            // A fresh list on every confirmed tap, so only the tapped appointment
                            // is sent and no items from earlier taps build up.
                            appuntamentoOld.appuntamenti = new List<ListAppuntamenti>();
                            appuntamentoOld.cognomeAssistito = contatto.cognome;
                            appuntamentoOld.nomeAssistito = contatto.nome;
                            appuntamentoOld.appuntamenti.Add(ListaInformazioniAppuntamento);

                            var pageInfo = new ConfermaDisponibilita();
                            var binding = new ConfermaSpostamentoViewModel(appuntamentoOld);
                            // Awaited before binding and pushing, so the page opens with the
                            // availability already loaded; if it throws, no page is pushed.
                            await binding.PrimaDisponibilitaSpostamento().ConfigureAwait(true);


                            pageInfo.BindingContext = binding;
                            await Application.Current.MainPage.Navigation.PushAsync(pageInfo).ConfigureAwait(true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures in the dialog, loading or navigation end up here, since an async void
                // handler has no caller to catch them.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, nameof(ListaInformazioniAppuntamento_ItemTapped), true).ConfigureAwait(true);
            }
        }
    }
}
