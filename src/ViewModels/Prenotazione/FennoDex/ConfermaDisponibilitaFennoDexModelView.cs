/*
 * Keeps the first available FennoDex slots on screen and lets the user confirm them, cancel the
 * pending booking, or search again. The constructor fills EsamiDisponibili through
 * ControlloPrestazioni and wires the commands only when a response is passed, so an instance built
 * without one has every command null. Both search methods send the current EsamiDisponibili to
 * Connessioni.ProssimaDisponibilitaFennoDex and, on success, reload the list through
 * ControlloPrestazioni. Confirming sends the same list to Connessioni.ConfermaAppuntamentoCyriDex.
 * IsBusy is raised around each server call, and the picker is only ever opened here, never closed.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.Prenotazione.FennoDex;
using AlleLin.Models.ResponseConnessioni.FennoDex;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.Views.Home;
using Syncfusion.SfPicker.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Prenotazione.FennoDex
{
    /// <summary>
    /// View model for the screen that shows the first available slots found at FennoDex. It
    /// lets the user confirm them, cancel the booking, or search again after them or from a chosen
    /// date.
    /// </summary>
    public class ConfermaDisponibilitaFennoDexModelView : BaseViewModel
    {
        protected bool _isBusy;
        protected bool _isVisiblePicker;
        /// <summary>
        /// Holds the chosen date as day/month/year text. ProssimaDataMetod builds it and passes it
        /// to the server.
        /// </summary>
        protected string _data;
        /// <summary>
        /// The day, month and year fields, in both int and string form, are working values used
        /// only by GetDataCorrente.
        /// </summary>
        protected int giorno;
        protected int mese;
        protected int anno;
        protected string annoS = "";
        protected string giornoS;
        protected string meseS;
        protected DateTime _dataCorrente;
        /// <summary>
        /// Starts as an empty collection, so the getter never returns null before a response
        /// arrives. ControlloPrestazioni clears and refills this same instance, so bound views see
        /// item changes rather than a property change.
        /// </summary>
        protected ObservableCollection<ResponsePrimaDisponibilitaFennoDex> _esamiDisponibili = new ObservableCollection<ResponsePrimaDisponibilitaFennoDex>();
        /// <summary>
        /// With a null response, nothing is loaded and no command or DataCorrente is set. An empty
        /// list still wires the commands, but ControlloPrestazioni shows the end-of-agenda message.
        /// </summary>
        public ConfermaDisponibilitaFennoDexModelView(List<ResponsePrimaDisponibilitaFennoDex> response = null)
        {
            //Aggiungere i comandi quando serve una lista
            if (response != null)
            {
                // ControlloPrestazioni is async void and not awaited. The constructor goes on
                // wiring commands while the empty-list alert may still be on screen.
                ControlloPrestazioni(response);
                ConfermaAppuntamentoCommand = new Command(ConfermaAppuntamentoMetod);
                ProssimaDisponibilitaCommand = new Command(ProssimaDisponibilitaMetod);
                ProssimaDisponibilitaDataCommand = new Command(ProssimaDataMetod);
                // This command only makes the picker visible. The actual date search runs through
                // ProssimaDisponibilitaDataCommand when a date is picked.
                AperturaPickerCommand = new Command(ProssimaDisponibilitaDataMetod);
                AnnullaImpegnativa = new Command(AnnullaImpegnativaMethod);
                GetDataCorrente();
            }

        }
        public ObservableCollection<ResponsePrimaDisponibilitaFennoDex> EsamiDisponibili
        {
            get { return _esamiDisponibili; }
            set
            {
                _esamiDisponibili = value;
                NotifyPropertyChanged("EsamiDisponibili");
            }
        }
       
        public DateTime DataCorrente
        {
            get { return _dataCorrente; }
            set
            {
                _dataCorrente = value;
                NotifyPropertyChanged("DataCorrente");
            }
        }
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }
        public bool IsVisiblePicker
        {
            get { return _isVisiblePicker; }
            set
            {
                _isVisiblePicker = value;
                NotifyPropertyChanged("IsVisiblePicker");
            }
        }
        public string Data
        {
            get { return _data; }
            set
            {
                _data = value;
                NotifyPropertyChanged("Data");
            }
        }
        public Command ConfermaAppuntamentoCommand { get; set; }
        public Command ProssimaDisponibilitaCommand { get; set; }
        public Command ProssimaDisponibilitaDataCommand { get; set; }
        public Command AperturaPickerCommand { get; set; }
        public Command AnnullaImpegnativa { get; set; }

        /// <summary>
        /// Takes the day from DateTime.Today and the month and year from DateTime.Now. It turns
        /// them into strings, parses them back to ints, and builds a DateTime with no time part. A
        /// call at 15:30 therefore gives today's date at 00:00.
        /// </summary>
        public void GetDataCorrente()
        {
            giornoS = DateTime.Today.Day.ToString();
            giorno = Int32.Parse(giornoS);
            meseS = DateTime.Now.Month.ToString();
            mese = Int32.Parse(meseS);
            annoS = DateTime.Now.Year.ToString();
            anno = Int32.Parse(annoS);
            DataCorrente = new DateTime(anno, mese, giorno);
        }

        /// <summary>
        /// If the user declines the question, nothing happens and IsBusy is untouched. If the
        /// server returns an error, the page stays open and the error is shown.
        /// </summary>
        public async void AnnullaImpegnativaMethod()
        {
            try
            {
                if (await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.AnnullamentoPrenotazioneDomanda, true).ConfigureAwait(true))
                {
                    IsBusy = true;
                    Response<string> annullaPrenotazione = await Connessioni.annullaPrenotazioneSospesa().ConfigureAwait(true); ;

                    if (string.IsNullOrWhiteSpace(annullaPrenotazione.errore))
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(annullaPrenotazione.data, false).ConfigureAwait(true);
                        
                        // Replacing MainPage, instead of popping, discards every page pushed
                        // during the booking flow and starts over from the tabbed home page.
                        Application.Current.MainPage = new NavigationPage(new HomePageTabbed());
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(annullaPrenotazione.errore, true).ConfigureAwait(true);
                    }
                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {

                // The normal IsBusy reset inside the try is skipped when an exception is thrown,
                // so it is repeated here.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "AnnullaImpegnativaMethod - ConfermaDisponibilita", false).ConfigureAwait(true);
                IsBusy = false;
            }
            

        }

        /// <summary>
        /// The list is cleared before the count is checked. An empty response therefore both
        /// empties the shown slots and shows the end-of-agenda message. Items are added one by one
        /// into the existing collection.
        /// </summary>
        protected async void ControlloPrestazioni(List<ResponsePrimaDisponibilitaFennoDex> response)
        {
            EsamiDisponibili.Clear();
            if (response.Count > 0)
            {
                foreach (ResponsePrimaDisponibilitaFennoDex prestazioni in response)
                {
                    EsamiDisponibili.Add(prestazioni);
                }
            }
            else
            {
                await DisplayAlertStatic.DisplayAllertMessage(Vocabolario.AgendaOspedalieraFinita, true).ConfigureAwait(true);
            }
        }
        /// <summary>
        /// The whole current EsamiDisponibili collection is sent as the appointment to confirm. A
        /// declined question leaves everything unchanged.
        /// </summary>
        public async void ConfermaAppuntamentoMetod()
        {

            try
            {
                if (await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.messaggioPrePrenotazione, true).ConfigureAwait(true))
                {
                    IsBusy = true;
                    Response<string> confermaAppuntamento = await Connessioni.ConfermaAppuntamentoCyriDex(EsamiDisponibili).ConfigureAwait(true); ;

                    if (string.IsNullOrWhiteSpace(confermaAppuntamento.errore))
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(confermaAppuntamento.data, false).ConfigureAwait(true);
                        
                        // Navigation is posted to the main thread. IsBusy is reset below without
                        // waiting for the pop to finish.
                        Device.BeginInvokeOnMainThread(async () => {
                            await Application.Current.MainPage.Navigation.PopToRootAsync().ConfigureAwait(true);
                        });
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(confermaAppuntamento.errore, true).ConfigureAwait(true);
                    }

                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "ConfermaAppuntamentoMetod", true).ConfigureAwait(true);
                IsBusy = false;
            }
        }

        /// <summary>
        /// The command parameter is ignored. Any exception is swallowed, with only IsBusy reset and
        /// no message shown.
        /// </summary>
        public async void ProssimaDisponibilitaMetod(object obj)
        {
            IsBusy = true;
            try
            {
                // Passes an empty date, while ProssimaDataMetod passes the chosen Data. This is
                // the only difference between the two searches.
                Response<List<ResponsePrimaDisponibilitaFennoDex>> nuovaPrimaDispPrenotazione = await Connessioni.ProssimaDisponibilitaFennoDex(EsamiDisponibili, "").ConfigureAwait(true);

                if (string.IsNullOrWhiteSpace(nuovaPrimaDispPrenotazione.errore))
                {
                    ControlloPrestazioni(nuovaPrimaDispPrenotazione.data);
                    IsBusy = false;
                }
                else
                {
                    await DisplayAlertStatic.DisplayAllertMessage(nuovaPrimaDispPrenotazione.errore, true).ConfigureAwait(true);
                }
                IsBusy = false;
            }
            catch (Exception)
            {
                IsBusy = false;
                return;
            }
        }
        public void ProssimaDisponibilitaDataMetod()
        {
            IsVisiblePicker = true;
        }
        /// <summary>
        /// A null argument does nothing. A wrong argument type, or fewer than three picked values,
        /// throws inside the try and is silently swallowed.
        /// </summary>
        public async void ProssimaDataMetod(object dataSelezionata)
        {
            try
            {
                if (dataSelezionata != null)
                {
                    IsBusy = true;
                    // NewValue is read as [year, month, day]; for example ["2024","5","17"] becomes
                    // "17/5/2024".
                    ObservableCollection<object> data = (dataSelezionata as Syncfusion.SfPicker.XForms.SelectionChangedEventArgs).NewValue as ObservableCollection<object>;
                    // Data is set before the server call, so the picked date stays visible even
                    // when the search fails. A null part becomes empty text through the
                    // null-conditional call.
                    Data = data[2]?.ToString() + "/" + data[1]?.ToString() + "/" + data[0]?.ToString();
                    Response<List<ResponsePrimaDisponibilitaFennoDex>> nuovaDispPrenotazione = await Connessioni.ProssimaDisponibilitaFennoDex(EsamiDisponibili, Data).ConfigureAwait(true);

                    if (string.IsNullOrWhiteSpace(nuovaDispPrenotazione.errore))
                    {
                        ControlloPrestazioni(nuovaDispPrenotazione.data);
                        IsBusy = false;
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(nuovaDispPrenotazione.errore, true).ConfigureAwait(true);
                    }
                    IsBusy = false;
                }
            }
            catch (Exception)
            {
                IsBusy = false;
                return;
            }
        }
    }
}
