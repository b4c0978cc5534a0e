/*
 * Drives the page where the user reviews the first available WebHospital slots for their exams and
 * then confirms them, cancels the booking, or asks for later availability. The constructor sets up
 * state and commands only when it is given a first-availability response. ControlloPrestazioni
 * then loads that response into EsamiDisponibili and shows alerts for an empty agenda or for
 * unavailable exams. Confirm, cancel and next-availability each call Connessioni with IsBusy set
 * during the call, and treat a blank errore field as success. The date path first shows the
 * picker, then turns the picked parts into Data and requests availability from it, and the result
 * goes back through ControlloPrestazioni.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Services;
using AlleLin.Views.Home;
using AlleLin.Views.Prenotazione;
using AlleLin.Views.Prenotazione.WebHospital;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Prenotazione.WebHospital
{
    /// <summary>
    /// viewModel della pagina di conferma disponibilità
    /// </summary>
    public class ConfermaDisponibilitaViewModel : BaseViewModel
    {
        #region property binding
        /// <summary>
        /// ControlloPrestazioni replaces this whole collection instead of editing it, so the
        /// binding is notified through the setter each time.
        /// </summary>
        protected ObservableCollection<primaDisponibilita> _esamiDisponibili;
        public ObservableCollection<primaDisponibilita> EsamiDisponibili
        {
            get => _esamiDisponibili;
            set
            {
                _esamiDisponibili = value;
                NotifyPropertyChanged(nameof(EsamiDisponibili));
            }
        }

        protected bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                NotifyPropertyChanged(nameof(IsBusy));
            }
        }
        /// <summary>
        /// Holds the picked date as "day/month/year" with no zero padding, built in
        /// ProssimaDataMetod and sent as is to Connessioni.ProssimaDisponibilita.
        /// </summary>
        protected string _data;
        public string Data
        {
            get => _data;
            set
            {
                _data = value;
                NotifyPropertyChanged(nameof(Data));
            }
        }
        protected bool _isVisiblePicker;
        public bool IsVisiblePicker
        {
            get => _isVisiblePicker;
            set
            {
                _isVisiblePicker = value;
                NotifyPropertyChanged(nameof(IsVisiblePicker));
            }
        }
        /// <summary>
        /// These six numeric and string parts are read and written only inside GetDataCorrente.
        /// </summary>
        protected int giorno;
        protected int mese;
        protected int anno;
        protected string giornoS;
        protected string meseS;
        protected string annoS = "";
        /// <summary>
        /// Set once by GetDataCorrente during construction; with a null response it keeps
        /// default(DateTime).
        /// </summary>
        protected DateTime _dataCorrente;
        public DateTime DataCorrente
        {
            get => _dataCorrente;
            set
            {
                _dataCorrente = value;
                NotifyPropertyChanged(nameof(DataCorrente));
            }
        }
        #endregion

        #region command
        public Command ConfermaAppuntamentoCommand { set; get; }
        public Command ProssimaDisponibilitaCommand { set; get; }
        public Command ProssimaDisponibilitaDataCommand { set; get; }
        public Command AperturaPickerCommand { set; get; }
        public Command AnnullaImpegnativa { get; set; }

        #endregion

        /// <summary>
        /// With a null response nothing is wired, so every command stays null and DataCorrente
        /// keeps its default. ControlloPrestazioni is async void and is not awaited, so its alerts
        /// may still be open while the commands are being created.
        /// </summary>
        public ConfermaDisponibilitaViewModel(ResponsePrimaDisponibilita response = null)
        {
            if (response != null)
            {
                ControlloPrestazioni(response);
                ConfermaAppuntamentoCommand = new Command(ConfermaAppuntamentoMetod);
                ProssimaDisponibilitaCommand = new Command(ProssimaDisponibilitaMetod);

                // The names cross here: ProssimaDisponibilitaDataCommand receives the picker
                // selection, and AperturaPickerCommand only shows the picker.
                ProssimaDisponibilitaDataCommand = new Command(ProssimaDataMetod);
                AperturaPickerCommand = new Command(ProssimaDisponibilitaDataMetod);

                AnnullaImpegnativa = new Command(AnnullaImpegnativaMethod);

                GetDataCorrente();
            }
        }

        /// <summary>
        /// Turns each date part into a string and parses it back into an int, then rebuilds the
        /// date, so DataCorrente is today at 00:00.
        /// </summary>
        public void GetDataCorrente()
        {
            //prendo anno mese giorno correnti

            giornoS = DateTime.Today.Day.ToString();
            giorno = int.Parse(giornoS);


            meseS = DateTime.Now.Month.ToString();
            mese = int.Parse(meseS);

            annoS = DateTime.Now.Year.ToString();
            anno = int.Parse(annoS);

            DataCorrente = new DateTime(anno, mese, giorno);
        }

        /// <summary>
        /// Annulla la l'impegnativa
        /// </summary>
        public async void AnnullaImpegnativaMethod()
        {
            try
            {
                // Everything below depends on the user's answer; if they decline, the method
                // returns without touching IsBusy.
                var annulla = await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.AnnullamentoPrenotazioneDomanda, true).ConfigureAwait(true);
                if (annulla)
                {
                    IsBusy = true;
                    var response = await AlleLin.Services.Connessioni.annullaPrenotazioneSospesa().ConfigureAwait(true);
                    // A blank errore means success; in that case data carries the message shown to
                    // the user.
                    if (string.IsNullOrWhiteSpace(response.errore))
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(response.data, false).ConfigureAwait(true);
                        // Replaces the whole navigation stack with a new home page instead of
                        // popping, so no booking page stays reachable with Back.
                        Application.Current.MainPage = new NavigationPage(new HomePageTabbed());
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
                    }

                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                // IsBusy has to be reset here because a throw skips the normal reset above.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "AnnullaImpegnativaMethod - ConfermaDisponibilita", false).ConfigureAwait(true);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Controllo elementi della risposta
        /// </summary>
        /// <param name="response">risposta passatta dalle Prestazioni</param>
        protected async void ControlloPrestazioni(ResponsePrimaDisponibilita response)
        {
            // Only a non-empty list replaces EsamiDisponibili; if the list is empty, the exams
            // that were already shown stay bound and only the alert appears.
            if (response.esamiDisponibili.Count > 0)
            {
                EsamiDisponibili = response.esamiDisponibili;
            }
            else
            {
                await DisplayAlertStatic.DisplayAllertMessage(Vocabolario.AgendaOspedalieraFinita, true).ConfigureAwait(true);
            }
            if (response.esamiNonDisponibili.Count > 0)
            {
                //faccio vedere un alert con elenco esami non disponibili
                var esamiNonDisponibili = "";
                // Puts one exam per line, e.g. two unavailable exams A and B give "A\nB\n" added
                // after the partial-availability text.
                for (int i = 0; i < response.esamiNonDisponibili.Count; i++)
                {
                    esamiNonDisponibili = esamiNonDisponibili + response.esamiNonDisponibili[i].desPrestazione + "\n";
                }
                await DisplayAlertStatic.DisplayAllertMessage(Vocabolario.PrestazioniNonDisponibiliParziale + esamiNonDisponibili, true).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Conferma prenotazione
        /// </summary>
        public async void ConfermaAppuntamentoMetod()
        {
            try
            {
                var conferma = await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.messaggioPrePrenotazione, true).ConfigureAwait(true);
                if (conferma)
                {
                    IsBusy = true;
                    var response = await Connessioni.ConfermaAppuntamento().ConfigureAwait(true);
                    if (string.IsNullOrWhiteSpace(response.errore))
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(response.data, false).ConfigureAwait(true);
                        // The pop to root is queued on the main thread, so IsBusy = false below
                        // can run before the navigation finishes.
                        Device.BeginInvokeOnMainThread(async () => {await Application.Current.MainPage.Navigation.PopToRootAsync().ConfigureAwait(true);});//torno alla schermata root
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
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
        /// Prossima Disponibilità
        /// </summary>
        /// <param name="obj"></param>
        public async void ProssimaDisponibilitaMetod(object obj)
        {
            try
            {
                IsBusy = true;
                // Passes an empty date string, where ProssimaDataMetod passes the picked one.
                var response = await Connessioni.ProssimaDisponibilita("").ConfigureAwait(true);
                if (string.IsNullOrWhiteSpace(response.errore))
                {
                    // ControlloPrestazioni is not awaited, so IsBusy is cleared while its alerts
                    // may still be showing.
                    ControlloPrestazioni(response.data);
                    IsBusy = false;
                }
                else
                {
                    await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
                }
                IsBusy = false;
            }
            catch (Exception)
            {
                // Exceptions are dropped with no alert; only the busy flag is reset.
                IsBusy = false;
            }
        }

        /// <summary>
        /// apro il picker della ricerca con presenzione data
        /// </summary>
        public void ProssimaDisponibilitaDataMetod()
        {
            // Only shows the picker; the chosen value comes later through
            // ProssimaDisponibilitaDataCommand into ProssimaDataMetod.
            IsVisiblePicker = true;
        }

        /// <summary>
        /// prendo la data dal picker
        /// </summary>
        /// <param name="dataSelezionata">data selezionata</param>
        public async void ProssimaDataMetod(object dataSelezionata)
        {
            try
            {
                // A null argument does nothing, not even a change to IsBusy.
                if (dataSelezionata != null)
                {
                    IsBusy = true;
                    // Expects SfPicker selection event args whose NewValue holds the date parts as year,
                    // month and day in positions 0, 1 and 2.
                    var convert = (dataSelezionata as Syncfusion.SfPicker.XForms.SelectionChangedEventArgs).NewValue as ObservableCollection<object>;
                    // Reverses the parts into day/month/year, e.g. parts [Y, 3, 7] give "7/3/Y"; a
                    // null part adds an empty segment between the slashes.
                    Data = convert[2]?.ToString() + "/" + convert[1]?.ToString() + "/" + convert[0]?.ToString();
                    var response = await Connessioni.ProssimaDisponibilita(Data).ConfigureAwait(true);
                    if (string.IsNullOrWhiteSpace(response.errore))
                    {
                        ControlloPrestazioni(response.data);
                        IsBusy = false;
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
                        IsBusy = false;
                    }
                }
            }
            catch (Exception)
            {
                // This also catches the NullReferenceException thrown when the argument is not
                // SfPicker selection args, because the as cast then gives null; no alert is shown.
                IsBusy = false;
            }
        }
    }
}
