/*
 * Runs the WebHospital flow for moving an appointment, on top of ConfermaDisponibilitaViewModel,
 * with the same commands and the same busy and error handling as the CyriDex variant. It keeps no
 * in-progress object: each search result goes only to the base ControlloPrestazioni. Later calls
 * read the first entry of the inherited EsamiDisponibili, so that list must hold at least one
 * entry before confirm or the next-availability handlers run.
 */
using AlleLin.Models;
using AlleLin.Models.Prenotazione;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Services;
using AlleLin.StringResources;
using AlleLin.ViewModels.Prenotazione.WebHospital;
using AlleLin.Views;
using AlleLin.Views.Contacts;
using AlleLin.Views.Home;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlleLin.ViewModels.Spostamento.WebHospital
{
    public class ConfermaSpostamentoViewModel : ConfermaDisponibilitaViewModel
    {
        /// <summary>
        /// The appointment being moved: its first appuntamenti entry drives the first search, and
        /// the whole object is sent on confirm.
        /// </summary>
        ResponseAppuntamenti prestazioneOld;
        /// <summary>
        /// Commands are rebound as in the CyriDex variant; AperturaPickerCommand keeps the
        /// inherited ProssimaDisponibilitaDataMetod.
        /// </summary>
        public ConfermaSpostamentoViewModel(ResponseAppuntamenti response) : base(null)
        {
            this.prestazioneOld = response;
            this.ConfermaAppuntamentoCommand = new Command(ConfermaAppuntamentoMetod);
            this.ProssimaDisponibilitaCommand = new Command(ProssimaDisponibilitaMetod);
            this.ProssimaDisponibilitaDataCommand = new Command(ProssimaDataMetod);
            this.AperturaPickerCommand = new Command(ProssimaDisponibilitaDataMetod);
            this.AnnullaImpegnativa = new Command(AnnullaImpegnativaMethod);
            this.GetDataCorrente();
        }

        public async void AnnullaImpegnativaMethod()
        {
            try
            {
                // A confirmed cancel replaces MainPage with a new tabbed home, dropping the
                // navigation stack.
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

        public async Task PrimaDisponibilitaSpostamento()
        {
            try
            {
                IsBusy = true;
                // Only the first old appointment is searched on; an empty appuntamenti list
                // throws, and the catch shows that as an alert.
                Response<ResponsePrimaDisponibilita> responsePrimaDisponibilita = await Connessioni.RicercaPimaDisponibilitaSpostamento(prestazioneOld.appuntamenti[0]);

                if (string.IsNullOrWhiteSpace(responsePrimaDisponibilita.errore))
                {
                    // Here ControlloPrestazioni receives a single ResponsePrimaDisponibilita, not
                    // a list as in the CyriDex flow.
                    ControlloPrestazioni(responsePrimaDisponibilita.data);
                    IsBusy = false;
                }
                else
                    await DisplayAlertStatic.DisplayAllertMessage(responsePrimaDisponibilita.errore, true);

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
                // Confirms with the old appointment and the first entry of EsamiDisponibili; an
                // empty list throws and ends in the catch alert with IsBusy cleared.
                Response<string> responseConfermaSpostamento = await Connessioni.ConfermaSpostamento(prestazioneOld, EsamiDisponibili[0]);

                if (string.IsNullOrWhiteSpace(responseConfermaSpostamento.errore))
                {
                    await DisplayAlertStatic.DisplayAllertMessage(responseConfermaSpostamento.data, false);
                    // The success message is awaited before the app pops to the root page on the
                    // main thread.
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
                // The search starts from the first entry of EsamiDisponibili with an empty date;
                // ProssimaDataMetod sends the picked date instead.
                Response<ResponsePrimaDisponibilita> responseProssimaDisponibilita = await Connessioni.ProssimaDisponibilitaSpostamento(EsamiDisponibili[0], "");

                if (string.IsNullOrWhiteSpace(responseProssimaDisponibilita.errore))
                {
                    ControlloPrestazioni(responseProssimaDisponibilita.data);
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
                // A null parameter does nothing.
                if (dataSelezionata != null)
                {
                    IsBusy = true;
                    // Reads the picker selection as three parts; any parameter that is not a
                    // SelectionChangedEventArgs makes the as-cast null, and the access throws into
                    // the catch.
                    ObservableCollection<object> result = (dataSelezionata as Syncfusion.SfPicker.XForms.SelectionChangedEventArgs).NewValue as ObservableCollection<object>;
                    // The parts are reversed and joined with slashes: A, B, C at indexes 0, 1, 2
                    // become "C/B/A". The result is stored in the inherited Data and sent with the
                    // search.
                    Data = result[2]?.ToString() + "/" + result[1]?.ToString() + "/" + result[0]?.ToString();
                    Response<ResponsePrimaDisponibilita> responseProssimaDisponibilita = await Connessioni.ProssimaDisponibilitaSpostamento(EsamiDisponibili[0], Data);

                    if (string.IsNullOrWhiteSpace(responseProssimaDisponibilita.errore))
                    {
                        ControlloPrestazioni(responseProssimaDisponibilita.data);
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
    }
}
