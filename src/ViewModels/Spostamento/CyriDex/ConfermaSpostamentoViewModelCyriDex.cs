/*
 * Runs the CyriDex flow for moving an existing appointment to a new slot, on top of
 * ConfermaDisponibilitaFennoDexModelView. The constructor stores the appointment being moved and
 * the contact, and rebinds the base commands to the handlers here. PrimaDisponibilitaSpostamento
 * has to complete first, because it builds prestazioneInCorso. The confirm and next-availability
 * handlers read prestazioneInCorso and replace its appuntamenti list with each new search result
 * after passing that result to ControlloPrestazioni. Every handler sets IsBusy around its service
 * call and shows errore when it is non-blank.
 */
using AlleLin.Models;
using AlleLin.Models.Prenotazione;
using AlleLin.Models.ResponseConnessioni.FennoDex;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.StringResources;
using AlleLin.ViewModels.Prenotazione.FennoDex;
using AlleLin.Views;
using AlleLin.Views.Home;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Spostamento.CyriDex
{
    class ConfermaSpostamentoViewModelCyriDex : ConfermaDisponibilitaFennoDexModelView
    {
        #region variabiliPrivate
        /// <summary>
        /// The appointment being moved; it is sent unchanged with every service call in this class.
        /// </summary>
        ResponseAppuntamentiCyriDex prestazioneOld = null;
        /// <summary>
        /// Stays null until PrimaDisponibilitaSpostamento succeeds; confirm and both
        /// next-availability handlers read it.
        /// </summary>
        ResponseSpostamentoPrimaDispCyriDex prestazioneInCorso = null;
        DatiUtenza contatto = null;
        #endregion

        #region costruttore
        /// <summary>
        /// The base is built with null. AperturaPickerCommand keeps ProssimaDisponibilitaDataMetod,
        /// which is not defined here and so comes from the base class.
        /// </summary>
        public ConfermaSpostamentoViewModelCyriDex(ResponseAppuntamentiCyriDex response,DatiUtenza contatto) : base(null)
        {
            this.prestazioneOld = response;
            this.contatto = contatto;
            this.ConfermaAppuntamentoCommand = new Command(ConfermaAppuntamentoMetod);
            this.ProssimaDisponibilitaCommand = new Command(ProssimaDisponibilitaMetod);
            this.ProssimaDisponibilitaDataCommand = new Command(ProssimaDataMetod);
            this.AperturaPickerCommand = new Command(ProssimaDisponibilitaDataMetod);
            this.AnnullaImpegnativa = new Command(AnnullaImpegnativaMethod);
            this.GetDataCorrente();
        }
        #endregion

        #region metodiOverride
        public async void AnnullaImpegnativaMethod()
        {
            try
            {
                // After the user confirms, MainPage is replaced with a fresh tabbed home inside a
                // new NavigationPage, which drops the whole navigation stack instead of popping
                // it.
                if (await DisplayAlertStatic.DisplayAllertMessageQuestion("Sei sicuro di voler annullare lo spostamento?", true))
                {
                    IsBusy = true;
                    Application.Current.MainPage = new NavigationPage(new HomePageTabbed());
                    IsBusy = false;
                }
            }
            catch (Exception es)
            {
                await DisplayAlertStatic.DisplayAllertCatch(es.Message, "Annulla impegnativa method conferma spostamento view model", true);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Unlike the other handlers, this returns a Task, so a caller can await the first search
        /// before the user confirms or asks for more slots.
        /// </summary>
        public async Task PrimaDisponibilitaSpostamento()
        {
            try
            {
                IsBusy = true;
                Response<List<ResponsePrimaDisponibilitaFennoDex> > responsePrimaDisponibilita = await Connessioni.RicercaPimaDisponibilitaSpostamentoCyriDex(this.prestazioneOld,contatto);

                if (string.IsNullOrWhiteSpace(responsePrimaDisponibilita.errore))
                {
                    ControlloPrestazioni(responsePrimaDisponibilita.data);
                    
                    // prestazioneInCorso is built from the old appointment through
                    // CopiaResponseSenzaListAppuntamenti. Clear needs appuntamenti to be non-null
                    // after that call, and the new slots then replace the list.
                    this.prestazioneInCorso = new ResponseSpostamentoPrimaDispCyriDex();
                    this.prestazioneInCorso.CopiaResponseSenzaListAppuntamenti(prestazioneOld);
                    this.prestazioneInCorso.appuntamenti.Clear();
                    this.prestazioneInCorso.appuntamenti = responsePrimaDisponibilita.data;
                    IsBusy = false;
                }
                else
                    await DisplayAlertStatic.DisplayAllertMessage(responsePrimaDisponibilita.errore, true);

                // IsBusy is cleared on both branches, including after the error alert.
                IsBusy = false;
            }
            catch (Exception ed)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ed.Message, "Prima disponibilita spostamento", true);
                IsBusy = false;
            }
        }

        public async void ConfermaAppuntamentoMetod()
        {
            try
            {
                IsBusy = true;
                // Sends the old appointment, the in-progress slots and the contact. On success the
                // returned message is shown, then the app pops back to the root page on the main
                // thread.
                Response<string> responseConfermaSpostamento = await Connessioni.ConfermaSpostamentoCyriDex(this.prestazioneOld, this.prestazioneInCorso,this.contatto);

                if (string.IsNullOrWhiteSpace(responseConfermaSpostamento.errore))
                {
                    await DisplayAlertStatic.DisplayAllertMessage(responseConfermaSpostamento.data, false);
                    Device.BeginInvokeOnMainThread(async () =>

                    {
                        await Application.Current.MainPage.Navigation.PopToRootAsync();
                    });
                }
                else
                    await DisplayAlertStatic.DisplayAllertMessage(responseConfermaSpostamento.errore, true);

                IsBusy = false;
            }
            catch (Exception er)
            {
                await DisplayAlertStatic.DisplayAllertCatch(er.Message, "Prima disponibilita spostamento", true);
                IsBusy = false;
            }
        }

        public async void ProssimaDisponibilitaMetod(object obj)
        {
            try
            {
                IsBusy = true;
                // An empty date asks for the next slot without a chosen day; ProssimaDataMetod
                // passes the picked date instead.
                Response<List<ResponsePrimaDisponibilitaFennoDex>> responseProssimaDisponibilita = await Connessioni.ProssimaDisponibilitaSpostamentoCyriDex(this.prestazioneOld,this.prestazioneInCorso, this.contatto, "");

                if (string.IsNullOrWhiteSpace(responseProssimaDisponibilita.errore))
                {
                    ControlloPrestazioni(responseProssimaDisponibilita.data);
                    // Clear empties the current list object before the reference is swapped for
                    // the new result.
                    prestazioneInCorso.appuntamenti.Clear();
                    prestazioneInCorso.appuntamenti = responseProssimaDisponibilita.data;
                    IsBusy = false;
                }
                else
                    await DisplayAlertStatic.DisplayAllertMessage(responseProssimaDisponibilita.errore, true);

                IsBusy = false;
            }
            catch (Exception er)
            {
                await DisplayAlertStatic.DisplayAllertCatch(er.Message, "prossima disponibilita spostamento", true);
                IsBusy = false;
            }
        }

        public async void ProssimaDataMetod(object dataSelezionata)
        {
            try
            {
                // A null parameter does nothing, and IsBusy is left as it was.
                if (dataSelezionata != null)
                {
                    IsBusy = true;
                    // The picker's NewValue is read as three parts. A parameter of another type
                    // makes the as-cast null, and the following member access throws; the catch
                    // reports that as an alert.
                    ObservableCollection<object> result = (dataSelezionata as Syncfusion.SfPicker.XForms.SelectionChangedEventArgs).NewValue as ObservableCollection<object>;
                    // Parts are joined in reverse order with slashes: values A, B, C at indexes 0,
                    // 1, 2 give "C/B/A". A null part leaves an empty segment, as in "C//A", and
                    // fewer than three parts throw.
                    Data = result[2]?.ToString() + "/" + result[1]?.ToString() + "/" + result[0]?.ToString();

                    Response<List<ResponsePrimaDisponibilitaFennoDex>> responseProssimaDisponibilita = await Connessioni.ProssimaDisponibilitaSpostamentoCyriDex(prestazioneOld, prestazioneInCorso, this.contatto, Data);

                    if (string.IsNullOrWhiteSpace(responseProssimaDisponibilita.errore))
                    {
                        ControlloPrestazioni(responseProssimaDisponibilita.data);
                        prestazioneInCorso.appuntamenti.Clear();
                        prestazioneInCorso.appuntamenti = responseProssimaDisponibilita.data;
                        IsBusy = false;
                    }
                    else
                        await DisplayAlertStatic.DisplayAllertMessage(responseProssimaDisponibilita.errore, true);

                    IsBusy = false;
                }
            }
            catch (Exception er)
            {
                await DisplayAlertStatic.DisplayAllertCatch(er.Message, "prossima disponibilita spostamento", true);
                IsBusy = false;
            }
        }
        #endregion
    }
}
