/*
 * Base view model for the PridaNex booking screens. It holds bindable flags for the proposal,
 * refuse and next-availability stacks, the one-or-many service views, the arrows, the picker, the
 * busy state and the chosen date. The constructor wires the cancel, confirm and open-picker
 * commands and sets DataCorrente to today. ProssimaDisponibilitaCommand and
 * ProssimaDisponibilitaDataCommand are not assigned in this class. Cancel and confirm both ask the
 * user first, call Connessioni, and show the server's message. Cancel then resets MainPage to the
 * tabbed home page, while confirm pops to the root page.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.Prenotazione.PridaNex;
using AlleLin.Models.ResponseConnessioni.PridaNex;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.Views.Home;
using System.Runtime.CompilerServices;

namespace AlleLin.ViewModels.Prenotazione.PridaNex
{
    /// <summary>
    /// Base view model for the PridaNex booking screens: it holds the visibility flags, the busy
    /// flag and today's date, and it wires the confirm, cancel and open-picker commands.
    /// </summary>
    public class TemplatePridaNex : BaseViewModel
    {
        protected bool _isBusy;
        /// <summary>
        /// Starts true, so the proposal-confirm stack is shown by default.
        /// </summary>
        protected bool _isVisibleStackPropostaConferma = true;
        protected bool _isVisiblePicker;
        protected string _data;
        /// <summary>
        /// These day, month and year fields, in int and string form, are working values used only
        /// by GetDataCorrente.
        /// </summary>
        protected int giorno;
        protected int mese;
        protected int anno;
        protected string annoS = "";
        protected string giornoS;
        protected string meseS;
        protected DateTime _dataCorrente;

        protected bool _isVisibleStakRifiutaDisponibilita;
        protected bool _isVisibleStackProssimaDisp;
        protected bool _isVisibleMorePrest;
        /// <summary>
        /// Starts true while IsVisibleMorePrest starts false, so the single-service layout is the
        /// default.
        /// </summary>
        protected bool _isVisibleOnePrest = true;
        /// <summary>
        /// Both arrow flags start false. Nothing in this class changes them.
        /// </summary>
        protected bool _leftArrow;
        protected bool _rightArrow;


        public TemplatePridaNex()
        {
            //Nella costruzione Modello
            //Vengono assegnati i commands



            AnnullaImpegnativa = new Command(AnnullaImpegnativaMethod);
            // ConfermaAppuntamentoCommand is assigned twice in this constructor. The second
            // assignment, two lines below, is the instance that stays bound.
            ConfermaAppuntamentoCommand = new Command(ConfermaAppuntamentoMetod);
            AperturaPickerCommand = new Command(ProssimaDisponibilitaDataMetod);
            ConfermaAppuntamentoCommand = new Command(ConfermaAppuntamentoMetod);
            // Sets DataCorrente to today at midnight, before any binding reads it.
            GetDataCorrente();

        }

        public bool IsVisibleStackProssimaDisp
        {
            get { return _isVisibleStackProssimaDisp; }
            set
            {
                _isVisibleStackProssimaDisp = value;
                NotifyPropertyChanged("IsVisibleStackProssimaDisp");
            }
        }
        public bool IsVisibleStackPropostaConferma
        {
            get { return _isVisibleStackPropostaConferma; }
            set
            {
                _isVisibleStackPropostaConferma = value;
                NotifyPropertyChanged("IsVisibleStackPropostaConferma");
            }
        }

        public bool IsVisibleStakRifiutaDisponibilita
        {
            get { return _isVisibleStakRifiutaDisponibilita; }
            set
            {
                _isVisibleStakRifiutaDisponibilita = value;
                NotifyPropertyChanged("IsVisibleStakRifiutaDisponibilita");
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
        public bool RightArrow
        {
            get { return _rightArrow; }
            set
            {
                _rightArrow = value;
                NotifyPropertyChanged("RightArrow");
            }
        }

        public bool LeftArrow
        {
            get { return _leftArrow; }
            set
            {
                _leftArrow = value;
                NotifyPropertyChanged("LeftArrow");
            }
        }

        public bool IsVisibleMorePrest
        {
            get { return _isVisibleMorePrest; }
            set
            {
                _isVisibleMorePrest = value;
                NotifyPropertyChanged("IsVisibleMorePrest");
            }
        }
        public bool IsVisibleOnePrest
        {
            get { return _isVisibleOnePrest; }
            set
            {
                _isVisibleOnePrest = value;
                NotifyPropertyChanged("IsVisibleOnePrest");
            }
        }
        public Command AperturaPickerCommand { get; set; }
        public Command AnnullaImpegnativa { get; set; }
        public Command ConfermaAppuntamentoCommand { get; set; }
        public Command ProssimaDisponibilitaCommand { get; set; }
        public Command ProssimaDisponibilitaDataCommand { get; set; }

        /// <summary>
        /// Takes the day from DateTime.Today and the month and year from DateTime.Now. It parses
        /// them back from strings to build a date with no time part.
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
        /// Only shows the picker. The picker is not hidden again anywhere in this class.
        /// </summary>
        public void ProssimaDisponibilitaDataMetod()
        {
            IsVisiblePicker = true;
        }


        /// <summary>
        /// Unlike ConfermaAppuntamentoMetod, the question here is a fixed literal rather than a
        /// Vocabolario entry.
        /// </summary>
        public async void AnnullaImpegnativaMethod()
        {

            try
            {
                if (await DisplayAlertStatic.DisplayAllertMessageQuestion("Sei sicuro di voler annullare la prenotazione?", true).ConfigureAwait(true))
                {
                    IsBusy = true;
                    Response<string> annullaPrenotazione = await Connessioni.annullaPrenotazioneSospesa().ConfigureAwait(true); ;

                    if (string.IsNullOrWhiteSpace(annullaPrenotazione.errore))
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(annullaPrenotazione.data, true).ConfigureAwait(true);

                        // Replacing MainPage discards every page pushed during the booking flow.
                        Application.Current.MainPage = new NavigationPage(new HomePageTabbed());
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(annullaPrenotazione.errore, true).ConfigureAwait(true);
                    }
                    IsBusy = false;
                }
            }
            catch (Exception)
            {
                // The exception is not shown. A fixed message and a fixed context label are
                // displayed instead.
                await DisplayAlertStatic.DisplayAllertCatch("Qualcosa è andato storto, riprovare", "Annulla impegnativa conferma asl", true).ConfigureAwait(true);
                
                IsBusy = false;
            }


        }

        /// <summary>
        /// Asks the user to confirm, then confirms the pending PridaNex appointment and goes
        /// back to the root page of the current navigation stack.
        /// </summary>
        public async void ConfermaAppuntamentoMetod()
        {

            try
            {
                if (await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.messaggioPrePrenotazione, true).ConfigureAwait(true))
                {
                    IsBusy = true;
                    // Takes no arguments, unlike the FennoDex confirm, which sends the slot list.
                    Response<string> confermaAppuntamento = await Connessioni.ConfermaAppuntamentoPridaNex().ConfigureAwait(true); ;
                    if (string.IsNullOrWhiteSpace(confermaAppuntamento.errore))
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(confermaAppuntamento.data, false).ConfigureAwait(true);
                        // The pop is posted to the main thread and not awaited here, so IsBusy is
                        // reset below before it completes.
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
                // The exception message is shown with a fixed context label. IsBusy is reset here
                // because the reset inside the try was skipped.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Conferma appuntamento asl", true).ConfigureAwait(true);
                IsBusy = false;
            }
        }
    }
}
