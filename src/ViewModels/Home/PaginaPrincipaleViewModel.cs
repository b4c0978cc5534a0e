/*
 * Drives the home page: it holds enable and visibility flags for four service tiles (contacts,
 * payments, booking, appointments), a notice text with its visibility, and four commands that each
 * push a page onto the current main page's navigation stack. ControlloServizi copies the global
 * switches in BooleanDiControllo.IsEnableServizi into these flags and into FraseAlpi. The
 * constructor does not call it, so every flag stays false until something else does. The booking
 * and appointments commands also read global state, the service switches and the preferred
 * facility's booking flow, to pick which page and view model to push. Each command sets IsBusy
 * true before its push.
 */
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.Calendario;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.StruttureResources;
using AlleLin.Services;
using AlleLin.ViewModels.Appuntamenti.FennoDex;
using AlleLin.ViewModels.Appuntamenti.ASL;
using AlleLin.ViewModels.Appuntamenti.PridaNex;
using AlleLin.ViewModels.Appuntamenti.WebHospital;
using AlleLin.ViewModels.Prenotazione;
using AlleLin.Views;
using AlleLin.Views.Appuntamenti;
using AlleLin.Views.Contacts;
using AlleLin.Views.Pagamenti;
using AlleLin.Views.Prenotazione;
using Xamarin.Essentials;
using Xamarin.Forms;
using BooleanDiControllo = AlleLin.Models.BooleanDiControllo;

namespace AlleLin.ViewModels.Home
{
    public class PaginaPrincipaleViewModel : BaseViewModel
    {
        private bool _isVisiblePaga;
        private bool _isVisibleContatti;
        private bool _isVisiblePrenotazione;
        private bool _isVisibleAppuntamenti;
        private bool _isVisibleAvviso;
        private bool _isEnablePaga;
        private bool _isEnableContatti;
        private bool _isEnablePrenotazione;
        private bool _isEnableAppuntamenti;
        private bool _isBusy;
        private bool _isOpenPopUp;
        /// <summary>
        /// Starts empty, so a binding shows no phrase until ControlloServizi runs.
        /// </summary>
        private string _fraseAlpi = "";
        /// <summary>
        /// This starting value is never returned, because the Avviso getter overwrites the field on
        /// every read.
        /// </summary>
        private string _avviso = "";

        public PaginaPrincipaleViewModel()
        {
            ControlloAvvisi();

            // The commands are created without a CanExecute delegate, so the buttons stay
            // executable while IsBusy is true.
            VaiPaginaAppuntamentiCommand = new Command(GoPageAppuntamentiMethod);
            VaiPaginaContattiCommand = new Command(GoPageContattiMethod);
            VaiPaginaPrenotazioniCommand = new Command(GoPagePrenotazioniMethod);
            VaiPaginaPagamentiCommand = new Command(GoPagePagamentiMethod);
        }

        public Command VaiPaginaAppuntamentiCommand { get; set; }
        public Command VaiPaginaPrenotazioniCommand { get; set; }
        public Command VaiPaginaPagamentiCommand { get; set; }
        public Command VaiPaginaContattiCommand { get; set; }

        public string FraseAlpi
        {
            get => _fraseAlpi;
            set
            {
                _fraseAlpi = value;
                NotifyPropertyChanged(nameof(FraseAlpi));
            }
        }

        public bool IsVisiblePaga
        {
            get => _isVisiblePaga;
            set
            {
                _isVisiblePaga = value;
                NotifyPropertyChanged(nameof(IsVisiblePaga));
            }
        }

        public bool IsVisibleContatti
        {
            get => _isVisibleContatti;
            set
            {
                _isVisibleContatti = value;
                NotifyPropertyChanged(nameof(IsVisibleContatti));
            }
        }

        public bool IsVisiblePrenotazione
        {
            get => _isVisiblePrenotazione;
            set
            {
                _isVisiblePrenotazione = value;
                NotifyPropertyChanged(nameof(IsVisiblePrenotazione));
            }
        }

        public bool IsVisibleAppuntamenti
        {
            get => _isVisibleAppuntamenti;
            set
            {
                _isVisibleAppuntamenti = value;
                NotifyPropertyChanged(nameof(IsVisibleAppuntamenti));
            }
        }

        /// <summary>
        /// The getter latches: once Avviso is non-blank, every read sets the field back to true.
        /// For example, with avvisoHome "Chiuso", setting IsVisibleAvviso = false raises the
        /// change, but the next read still returns true.
        /// </summary>
        public bool IsVisibleAvviso
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Avviso)) _isVisibleAvviso = true;
                return _isVisibleAvviso;
            }
            set
            {
                _isVisibleAvviso = value;
                NotifyPropertyChanged(nameof(IsVisibleAvviso));
            }
        }

        /// <summary>
        /// Every read reloads the text from Vocabolario.avvisoHome. A value passed to the setter is
        /// stored and notified, but the next read replaces it, so bindings always show avvisoHome.
        /// </summary>
        public string Avviso
        {
            get
            {
                _avviso = Vocabolario.avvisoHome;
                return _avviso;
            }
            set
            {
                _avviso = value;
                NotifyPropertyChanged(nameof(Avviso));
            }
        }

        /// <summary>
        /// After ControlloServizi, each IsEnable property equals its service switch.
        /// </summary>
        public bool IsEnablePaga
        {
            get => _isEnablePaga;
            set
            {
                _isEnablePaga = value;
                NotifyPropertyChanged(nameof(IsEnablePaga));
            }
        }

        public bool IsEnableContatti
        {
            get => _isEnableContatti;
            set
            {
                _isEnableContatti = value;
                NotifyPropertyChanged(nameof(IsEnableContatti));
            }
        }

        public bool IsEnablePrenotazione
        {
            get => _isEnablePrenotazione;
            set
            {
                _isEnablePrenotazione = value;
                NotifyPropertyChanged(nameof(IsEnablePrenotazione));
            }
        }

        public bool IsEnableAppuntamenti
        {
            get => _isEnableAppuntamenti;
            set
            {
                _isEnableAppuntamenti = value;
                NotifyPropertyChanged(nameof(IsEnableAppuntamenti));
            }
        }

        /// <summary>
        /// Set true at the start of each navigation command and false once its push has completed.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                NotifyPropertyChanged(nameof(IsBusy));
            }
        }

        public bool IsOpenPopUp
        {
            get => _isOpenPopUp;
            set
            {
                _isOpenPopUp = value;
                NotifyPropertyChanged(nameof(IsOpenPopUp));
            }
        }

        /// <summary>
        /// Reads the switches once and keeps no link to them, so a later switch change shows only
        /// after another call. Each if/else pair reduces to IsEnableX = flag and IsVisibleX =
        /// !flag, so a Visible property is true exactly when its service is off. Example:
        /// pagamentiIsEnable false gives IsEnablePaga false and IsVisiblePaga true.
        /// </summary>
        public void ControlloServizi()
        {
            // The phrase keeps its leading space and becomes empty when alpi is off.
            if (BooleanDiControllo.IsEnableServizi.alpi)
                FraseAlpi = " sia SSN che ALPI";
            else
                FraseAlpi = "";
            if (BooleanDiControllo.IsEnableServizi.contattiIsEnable)
            {
                IsEnableContatti = true;
                IsVisibleContatti = !BooleanDiControllo.IsEnableServizi.contattiIsEnable;
            }
            else
            {
                IsEnableContatti = false;
                IsVisibleContatti = !BooleanDiControllo.IsEnableServizi.contattiIsEnable;
            }

            if (BooleanDiControllo.IsEnableServizi.pagamentiIsEnable)
            {
                IsEnablePaga = true;
                IsVisiblePaga = !BooleanDiControllo.IsEnableServizi.pagamentiIsEnable;
            }
            else
            {
                IsEnablePaga = false;
                IsVisiblePaga = !BooleanDiControllo.IsEnableServizi.pagamentiIsEnable;
            }

            if (BooleanDiControllo.IsEnableServizi.prenotazioneIsEnable)
            {
                IsEnablePrenotazione = true;
                IsVisiblePrenotazione = !BooleanDiControllo.IsEnableServizi.prenotazioneIsEnable;
            }
            else
            {
                IsEnablePrenotazione = false;
                IsVisiblePrenotazione = !BooleanDiControllo.IsEnableServizi.prenotazioneIsEnable;
            }

            if (BooleanDiControllo.IsEnableServizi.appuntamentiIsEnable)
            {
                IsEnableAppuntamenti = true;
                IsVisibleAppuntamenti = !BooleanDiControllo.IsEnableServizi.appuntamentiIsEnable;
            }
            else
            {
                IsEnableAppuntamenti = false;
                IsVisibleAppuntamenti = !BooleanDiControllo.IsEnableServizi.appuntamentiIsEnable;
            }
        }

        private async void GoPageContattiMethod()
        {
            IsBusy = true;
            // ConfigureAwait(false) lets the code after the push resume on any thread, so IsBusy =
            // false and its PropertyChanged may run off the UI thread. The other navigation
            // methods behave the same way.
            await Application.Current.MainPage.Navigation.PushAsync(new PaginaContatti()).ConfigureAwait(false);
            IsBusy = false;
        }

        private async void GoPagePrenotazioniMethod()
        {
            IsBusy = true;
            // Both candidate pages are built before the choice, each with its own
            // PrenotazioneViewModel(false, null, null). Only the page that is pushed is used.
            var inserimentoImpegnativa = new InserimentoImpegnativa();
            inserimentoImpegnativa.BindingContext =
                new PrenotazioneViewModel(false, null, null);
            // With the facility's alpi flag on, the choice page opens (SSN or A.L.P.I.); otherwise
            // the screening tabbed page built here when screening is on, else InserimentoImpegnativa.
            var pageScreening = new TabbedPageScreening {BindingContext = new PrenotazioneViewModel(false, null, null)};
            // Alpi wins over screening: with alpi on, TipoPrenotazionePage is pushed whatever
            // screening is. The (Page) cast gives the conditional's branches a common type.
            await Application.Current.MainPage.Navigation
                .PushAsync(BooleanDiControllo.IsEnableServizi.alpi ? new Views.Prenotazione.SceltaTipoPrenotazione.TipoPrenotazionePage() : BooleanDiControllo.IsEnableServizi.screening ? pageScreening : (Page)inserimentoImpegnativa)
                .ConfigureAwait(false);
            IsBusy = false;
        }

        private async void GoPageAppuntamentiMethod()
        {
            IsBusy = true;
            // Only on iOS, the registered IEventIOS service's Request is awaited before the view
            // is built. Other platforms go straight on.
            if (Device.RuntimePlatform == "iOS") await DependencyService.Get<IEventIOS>().Request();
            // One view instance is passed to whichever view model the switch picks and then gets
            // that view model as its BindingContext, so the view model holds a reference to the
            // page it drives.
            var view = new AppuntamentoInDettaglio();
            // The preferred facility's booking flow picks the appointments view model: 1 web
            // hospital, 2 ASL, 3 ASL Welsano, 4 CyriDex. Any other value pushes nothing and
            // leaves IsBusy true.
            switch (StruttureResources.strutturaPreferita.flussoPrenotazione)
            {
                // Each case follows the same order: build the view model with the view and null,
                // assign BindingContext before PushAsync so bindings resolve when the page first
                // appears, then clear IsBusy.
                case 1:
                    var webHospital =
                        new AppuntamentiViewModelWebHospital(view, null);
                    view.BindingContext = webHospital;
                    await Application.Current.MainPage.Navigation
                        .PushAsync(view)
                        .ConfigureAwait(false);
                    IsBusy = false;
                    break;
                case 2:
                    var asl =
                        new AppuntamentiViewModelAsl(view, null);
                    view.BindingContext = asl;
                    await Application.Current.MainPage.Navigation
                        .PushAsync(view)
                        .ConfigureAwait(false);
                    IsBusy = false;
                    break;
                case 3:
                    var pridaNex =
                        new AppuntamentiViewModelPridaNex(view, null);
                    view.BindingContext = pridaNex;
                    await Application.Current.MainPage.Navigation
                        .PushAsync(view)
                        .ConfigureAwait(false);
                    IsBusy = false;
                    break;
                case 4:
                    var cyriDex = new AppuntamentiViewModelCyriDex(view, null);
                    view.BindingContext = cyriDex;
                    await Application.Current.MainPage.Navigation
                        .PushAsync(view)
                        .ConfigureAwait(false);
                    IsBusy = false;
                    break;
            }
        }

        public void ControlloAvvisi()
        {
        }

        /// <summary>
        /// Pushes SceltaStoricoPagaPage with the same IsBusy handling as GoPageContattiMethod.
        /// </summary>
        private async void GoPagePagamentiMethod()
        {
            IsBusy = true;
            await Application.Current.MainPage.Navigation.PushAsync(new SceltaStoricoPagaPage()).ConfigureAwait(false);
            IsBusy = false;
        }
    }
}
