/*
 * Lets the user pick one appointment from a list and start moving it to another slot. The
 * constructor keeps a copy of the given appointment and the contact. A tap on a movable item asks
 * for confirmation, then puts that one item into the copy's appuntamenti list. It then loads the
 * first availability through ConfermaSpostamentoViewModelCyriDex and opens
 * ConfermaDisponibilitaCyriDex bound to it, keeping the page's view model busy meanwhile.
 */
using System;
using System.Collections.Generic;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni.FennoDex;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.ViewModels.Appuntamenti.FennoDex;
using AlleLin.ViewModels.Spostamento.CyriDex;
using AlleLin.Views.Prenotazione.FennoDex;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Appuntamenti.FennoDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformazioniAppuntamentoCyriDex : ContentPage
    {
        /// <summary>
        /// Its appuntamenti list is null until a tap, and each tap replaces it with a new one-item
        /// list.
        /// </summary>
        private ResponseAppuntamentiCyriDex appuntamentoOld;
        private DatiUtenza contatto;
        public InformazioniAppuntamentoCyriDex(ResponseAppuntamentiCyriDex appuntamento, DatiUtenza contatto)
        {
            InitializeComponent();
            this.contatto = contatto;
            // The fields are copied into a fresh instance, so setting appuntamenti here never
            // touches the caller's object.
            appuntamentoOld = new ResponseAppuntamentiCyriDex();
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
                ListAppuntamentiCyriDex ListaInformazioniAppuntamento = e.ItemData as ListAppuntamentiCyriDex;
                // Items of another type, or with abilitaSpostamento not true, are ignored without
                // any message.
                if (ListaInformazioniAppuntamento != null && ListaInformazioniAppuntamento.abilitaSpostamento == true)
                {

                    // If the user declines, the handler ends and nothing changes.
                    if (await AlleLin.Services.DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.DomandaAvviareProceduraSpostamento, true).ConfigureAwait(true))
                    {
                        var AppuntamentiCyriDexview = BindingContext as AlleLin.ViewModels.Appuntamenti.FennoDex.AppuntamentiViewModelCyriDex;
                        if (AppuntamentiCyriDexview != null)
                        {
                            AppuntamentiCyriDexview.IsBusy = true;
                        }

                        // Tapping a second item rebuilds the list, so the move request always
                        // carries exactly one appointment.
                        appuntamentoOld.appuntamenti = new List<ListAppuntamentiCyriDex>();
                        appuntamentoOld.appuntamenti.Add(ListaInformazioniAppuntamento);
                        ConfermaDisponibilitaCyriDex pageInfo = new ConfermaDisponibilitaCyriDex();
                        ConfermaSpostamentoViewModelCyriDex binding = new ConfermaSpostamentoViewModelCyriDex(appuntamentoOld, contatto);
                        // Availability is loaded before binding and pushing, so the page opens
                        // with data; if it throws, navigation is skipped and the catch runs.
                        await binding.PrimaDisponibilitaSpostamento().ConfigureAwait(true);
                        pageInfo.BindingContext = binding;
                        await Application.Current.MainPage.Navigation.PushAsync(pageInfo).ConfigureAwait(true);

                        if (AppuntamentiCyriDexview != null)
                        {
                            AppuntamentiCyriDexview.IsBusy = false;
                        }

                    }
                }
            }
            catch (Exception Excp)
            {
                // The catch reports the error with the handler's name, then clears IsBusy so the
                // page is not left busy.
                await AlleLin.Services.DisplayAlertStatic.DisplayAllertCatch(Excp.Message, "ListaInformazioniAppuntamento_ItemTapped", true).ConfigureAwait(true);
                var AppuntamentiCyriDexview = BindingContext as AlleLin.ViewModels.Appuntamenti.FennoDex.AppuntamentiViewModelCyriDex;
                if (AppuntamentiCyriDexview != null)
                {
                    AppuntamentiCyriDexview.IsBusy = false;
                }
            }
        }
    }
}
