/*
 * Backs the login page with two credential pairs: the main pair and an ASL pair entered in a
 * popup. It also exposes commands for sign-up, recovery, structure change, FAQ, tutorial and
 * fingerprint login. The constructor prefills Username from SecureStorage and may prompt for a
 * fingerprint, which then replays the stored password through LoginClicked. LoginClicked calls
 * Connessioni.Login and, depending on the response flags, offers to cancel a pending booking,
 * shows terms, moves to HomePageTabbed, or opens the ASL popup handled by LoginAslClicked. Busy
 * flags inherited from LoginViewModel drive the activity indicators.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.Models.StaticClass;
using AlleLin.Models.TutorialOnboarding;
using AlleLin.Services;
using AlleLin.StringResources;
using AlleLin.Views.Forms;
using AlleLin.Views.Home;
using AlleLin.Views.ListaStrutture;
using AlleLin.Views.TutorialOnboarding;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlleLin.ViewModels.Forms
{
    [Preserve(AllMembers = true)]

    public class LoginPageViewModel : LoginViewModel
    {
        #region Proprietà
        /// <summary>
        /// viariabileche serve per utilizzare il pop up , quando il suo valore rimane true visualizza il pop up, quando invertila posizione di una listview, diventa false
        /// di default è impostata a true
        /// </summary>
        public bool controlloPopUpAsl = true;
        private string username;
        private string password;

        /// <summary>
        /// Notifies only when the value actually changes. LoginClicked validates the backing field,
        /// which this setter keeps in step.
        /// </summary>
        public string Username
        {
            get
            {
                return username;
            }
            set
            {
                if (username == value)
                    return;

                username = value;
                OnPropertyChanged("Username");
            }
        }

        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                if (password == value)
                    return;

                password = value;
                OnPropertyChanged("Password");
            }
        }

        private string usernameASL;
        private string passwordASL;

        /// <summary>
        /// Unlike Username, this setter notifies on every assignment, including repeats of the same
        /// value.
        /// </summary>
        public string UsernameASL
        {
            get
            {
                return usernameASL;
            }
            set
            {
                usernameASL = value;
                OnPropertyChanged("UsernameASL");
            }
        }

        public string PasswordASL
        {
            get
            {
                return passwordASL;
            }
            set
            {
                passwordASL = value;
                OnPropertyChanged("PasswordASL");
            }
        }


        public Command LoginCommand { get; set; }
        public Command LoginASLCommand { get; set; }

        public Command SignUpCommand { get; set; }
        public Command ForgotUsernameAndPasswordCommand { get; set; }
        public Command TutorialCommand { get; set; }

        public Command FaqCommand { get; set; }

        public Command CambioStrutturaCommand { get; set; }

        public Command SmartLoginCommand { get; set; }
        #endregion
        public LoginPageViewModel()
        {
            LoginCommand = new Command(LoginClicked);
            LoginASLCommand = new Command(LoginAslClicked);
            SignUpCommand = new Command(SignUpClicked);
            CambioStrutturaCommand = new Command(CambioStrutturaClicked);
            ForgotUsernameAndPasswordCommand = new Command(ForgotUsernameAndPasswordClicked);
            SmartLoginCommand = new Command(SmartLoginClicked);
            FaqCommand = new Command(FaqClicked);
            TutorialCommand = new Command(TutorialClicked);

            // Runs in the background so the SecureStorage reads do not hold up construction. The
            // fingerprint prompt is posted back to the main thread further down.
            Task.Run(async () => 
            {
                if (await SecureStorage.GetAsync("SmartLogin").ConfigureAwait(true) == "Abilitato")
                    IsVisibleLlbSmartLogin = true;

                // Compares the type name of the top page, so the automatic fingerprint prompt is
                // skipped when HomePageTabbed is on top of the stack.
                if (Application.Current.MainPage.Navigation.NavigationStack.Last().ToString() != "AlleLin.Views.Home.HomePageTabbed")
                {
                    AuthenticationRequestConfiguration dialogConfig = new AuthenticationRequestConfiguration($"Effettua Login", $"Vuoi effettuare il login con la tua impronta digitale?")
                    {
                        CancelTitle = "Login con password"
                    };


                    // The stored username is read twice, once to test and once to assign. A blank
                    // stored value leaves Username as it was.
                    if (!string.IsNullOrWhiteSpace(await SecureStorage.GetAsync("username").ConfigureAwait(true)))
                    {
                        var userLogin = await SecureStorage.GetAsync("username").ConfigureAwait(false);
                        Username = userLogin;
                    }
                    if (await SecureStorage.GetAsync("SmartLogin").ConfigureAwait(true) == "Abilitato")
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // The availability result is not examined. Only the Authenticated flag
                            // from the next call decides whether login proceeds.
                            await CrossFingerprint.Current.IsAvailableAsync(false).ConfigureAwait(true);
                            var result = await CrossFingerprint.Current.AuthenticateAsync(dialogConfig).ConfigureAwait(true);
                            if (result.Authenticated)
                            {
                                var userPassword = await SecureStorage.GetAsync("password").ConfigureAwait(false);
                                Password = userPassword;
                                // Reuses the button path with a null parameter, so the stored
                                // credentials go through the same validation and server flow as
                                // typed ones.
                                LoginClicked(null);
                            }
                        });

                    }

                }
            });
        }

        /// <summary>
        /// Clears all four indicators, then checks both fields before deciding, so a blank username
        /// and a blank password can both be flagged at once. The server call and result handling
        /// run inside Task.Run, and UI work is posted back with Device.BeginInvokeOnMainThread.
        /// Exceptions that surface through the awaited task are reported by DisplayAllertCatch, and
        /// IsBusy is cleared.
        /// </summary>
        private async void LoginClicked(object obj)
        {
            try
            {

                //nascondo l'errore username
                IsVisibleErrorUsername = false;
                IsVisibleValiditationUsername = false;
                //nascondo l'errore password
                IsVisibleErrorPassword = false;
                IsVisibleValiditationPassword = false;

                IsBusy = true;
                bool flagCheck = true;

                if (string.IsNullOrWhiteSpace(username))
                {
                    IsVisibleErrorUsername = true;
                    IsVisibleValiditationUsername = true;
                    flagCheck = false;
                }
                if (string.IsNullOrWhiteSpace(password))
                {
                    flagCheck = false;
                    IsVisibleErrorPassword = true;
                    IsVisibleValiditationPassword = true;

                }

                if (flagCheck)
                {
                    await Task.Run(async () =>
                    {
                        IsBusy = true;
                        var response = await Connessioni.Login(Username, Password).ConfigureAwait(false);
                        IsBusy = false;
                        if (string.IsNullOrWhiteSpace(response.errore))
                        {
                            // false selects the ordinary login path; true selects the ASL popup
                            // branch. A null value would throw at .Value, and the exception would
                            // reach the catch below through the awaited task.
                            if (response.data.loginStrutturaBool!.Value == false)
                            {
                                // If a booking is pending, the user may cancel it. The outcome is
                                // only reported, and login continues to the terms or home step
                                // either way.
                                if (response.data.prenotazionePending)
                                {
                                    if (await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.MessaggioAnnullaPrenotazionePending, true).ConfigureAwait(true))
                                    {
                                        Response<string> result = await Connessioni.annullaPrenotazioneSospesa().ConfigureAwait(true);
                                        if (!string.IsNullOrWhiteSpace(result.errore))
                                        {
                                            await DisplayAlertStatic.DisplayAllertMessage(result.errore, true).ConfigureAwait(true);
                                        }
                                        else
                                        {
                                            await DisplayAlertStatic.DisplayAllertMessage(result.data, false).ConfigureAwait(true);
                                        }
                                    }
                                }

                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    // A null visualizzaTermini counts as false. When it is true,
                                    // the terms page is pushed and home navigation is skipped for
                                    // now.
                                    if (response.data.visualizzaTermini.HasValue)
                                    {
                                        if (response.data.visualizzaTermini.Value)
                                        {
                                            await Application.Current.MainPage.Navigation.PushAsync(new WebViewTerminiDiServizio()).ConfigureAwait(true);
                                            IsBusy = false;
                                            return;
                                        }
                                    }

                                    // Home is shown only if RiceviUtenze returns true. Assigning a
                                    // new NavigationPage as MainPage replaces the whole login
                                    // navigation stack.
                                    if (await DatiContatti.RiceviUtenze().ConfigureAwait(true))
                                        Application.Current.MainPage = new NavigationPage(new HomePageTabbed());
                                    else
                                        await DisplayAlertStatic.DisplayAllertMessage("Servizio momentaneamente non disponibile, riprova", true).ConfigureAwait(true);

                                    IsBusy = false;
                                });

                            }
                            else
                            {
                                //qui scopro se sono di asl 
                                IsBusy = false;
                                // Opens the ASL credential popup; the second login then goes
                                // through LoginAslClicked.
                                DisplayPopupAsl = true;
                            }

                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                //in caso di stato di manutenzione il messaggio di errore non viene mostrato
                                if (response.errore != Vocabolario.ManutenzioneStrutturaScelta)
                                    await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
                                IsBusy = false;
                            });
                        }
                    }).ConfigureAwait(true);
                }
                else
                    IsBusy = false;
            }
            catch (Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message,"Login clicked method",true).ConfigureAwait(true);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Uses the same validation pattern as LoginClicked, but with the ASL fields, the ASL
        /// indicators, and IsBusyASL. The Task.Run is not awaited, so this method returns at once.
        /// The catch here covers only the synchronous validation, not exceptions thrown inside the
        /// task.
        /// </summary>
        private void LoginAslClicked(object obj)
        {
            try
            {
                IsVisibleErrorUsernameASL = false;
                IsVisibleErrorPasswordASL = false;
                IsBusyASL = true;
                IsBusy = false;
                bool flagCheck = true;

                if (string.IsNullOrWhiteSpace(usernameASL))
                {
                    IsVisibleErrorUsernameASL = true;
                    flagCheck = false;
                }
                if (string.IsNullOrWhiteSpace(passwordASL))
                {
                    flagCheck = false;
                    IsVisibleErrorPasswordASL = true;

                }

                if (flagCheck)
                {
                    Task.Run(async () =>
                    {
                        var response = await Connessioni.LoginAsl(UsernameASL, PasswordASL).ConfigureAwait(false);

                        //controllo se l'utente asl è presente nel portale
                        if (string.IsNullOrWhiteSpace(response.errore))
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                // The success alert is started without awaiting, so the
                                // RiceviUtenze request runs while the alert is open.
                                _ = DisplayAlertStatic.DisplayAllertMessage(response.data, true).ConfigureAwait(true);
                                if (await DatiContatti.RiceviUtenze().ConfigureAwait(true))
                                    Application.Current.MainPage = new NavigationPage(new HomePageTabbed());
                                else
                                    await DisplayAlertStatic.DisplayAllertMessage("Servizio momentaneamente non disponibile, riprova", true).ConfigureAwait(true);
                                IsBusyASL = false;
                            });
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                DisplayAlertStatic.DisplayAllertMessage(response.errore, true);
                                IsBusyASL = false;
                            });
                        }

                    });
                   
                }
                else
                    IsBusyASL = false;
            }
            catch (Exception e)
            {
                // Exception details are shown only when AppResources.Sviluppo is "true".
                if (AppResources.Sviluppo == "true")
#pragma warning disable CS4014 // Poiché questa chiamata non viene attesa, l'esecuzione del metodo corrente continua prima del completamento della chiamata. Prendere in considerazione l'operatore "await" applicato al risultato della chiamata.
                    DisplayAlertStatic.DisplayAllertCatch(e.Message, "Login asl clicked", true);
#pragma warning restore CS4014 // Poiché questa chiamata non viene attesa, l'esecuzione del metodo corrente continua prima del completamento della chiamata. Prendere in considerazione l'operatore "await" applicato al risultato della chiamata.
                IsBusy = false;
            }


        }

        /// <summary>
        /// Blocked by the beta flag. Otherwise it asks VerificaTS and pushes RegistrazionePage only
        /// for a true result with no error. A false or null result shows ServizioTSNonFunzionante,
        /// and an error shows the error text.
        /// </summary>
        private async void SignUpClicked(object obj)
        {
            if (AppResources.BooleanFunzioniBeta == "true")
            {
                await DisplayAlertStatic.DisplayAllertMessagebloccoFunzioniBeta().ConfigureAwait(true);
                return;
            }
            IsBusy = true;
            Button button = obj as Button;
            if (button != null)
            {
                button.BackgroundColor = Color.FromHex("#70FFFFFF");
                button.BackgroundColor = Color.Transparent;
            }

            Response<bool?> risposta = await Connessioni.VerificaTS().ConfigureAwait(true);
            if (string.IsNullOrEmpty(risposta.errore))
            {
                if (risposta.data.HasValue)
                {
                    if (risposta.data.Value)
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new RegistrazionePage()).ConfigureAwait(true);
                    }
                    else
                        await DisplayAlertStatic.DisplayAllertMessage(Vocabolario.ServizioTSNonFunzionante, true).ConfigureAwait(true);
                }
                else
                {
                    await DisplayAlertStatic.DisplayAllertMessage(Vocabolario.ServizioTSNonFunzionante, true).ConfigureAwait(true);
                }
                IsBusy = false;
            }
            else
            {
                await DisplayAlertStatic.DisplayAllertMessage(risposta.errore, true).ConfigureAwait(true);
            }
            IsBusy = false;
        }
        /// <summary>
        /// When a Label is passed, it is tinted for 100 ms as touch feedback. Any other argument
        /// skips the tint and goes straight to navigation.
        /// </summary>
        private async void ForgotUsernameAndPasswordClicked(object obj)
        {
            IsBusy = true;
            Label label = obj as Label;
            if (label != null)
            {
                label.BackgroundColor = Color.FromHex("#70FFFFFF");
                await Task.Delay(100).ConfigureAwait(true);
                label.BackgroundColor = Color.Transparent;
            }
            await Application.Current.MainPage.Navigation.PushAsync(new DimenticaUsernamePasswordPage()).ConfigureAwait(false);
            IsBusy = false;
        }

        /// <summary>
        /// con fa navigazione verso la pagina del cambio struttura
        /// </summary>
        /// <param name="obj"></param>
        private async void CambioStrutturaClicked(object obj)
        {
            //con controllopopupasl faccio fuoriuscire la view e l'activity indicator della pagine del cambio struttura
            controlloPopUpAsl = false;
            // IsBusyASL stays true until the ListaStrutturePage push has finished on the main
            // thread.
            IsBusyASL = true;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.Navigation.PushAsync(new ListaStrutturePage()).ConfigureAwait(true);
                IsBusyASL = false;
            });
        }

        /// <summary>
        /// Opens the FAQ page in the system-preferred browser, with IsBusy set for the duration of
        /// the launch.
        /// </summary>
        private async void FaqClicked()
        {
            IsBusy = true;
            await Xamarin.Essentials.Browser.OpenAsync(new Uri("https://www.portale-prenotazioni.example/faq"), BrowserLaunchMode.SystemPreferred).ConfigureAwait(false);
            IsBusy = false;
        }

        /// <summary>
        /// Loads the "benvenuto" tutorial. On success, each Boarding item gets its own new
        /// WalkthroughItemPage, and the collection becomes the data of the view model bound to the
        /// pushed onboarding page. If the response carries an error, nothing is shown.
        /// </summary>
        private async void TutorialClicked()
        {
            Response<System.Collections.ObjectModel.ObservableCollection<Boarding>> response = await Connessioni.Tutorial("benvenuto", true).ConfigureAwait(true);
            if (string.IsNullOrWhiteSpace(response.errore))
            {
                for (int i = 0; i < response.data.Count; i++)
                {
                    response.data[i].RotatorItem = new WalkthroughItemPage();
                }
                var onBoardingApp = new OnBoardingAnimationPage();
                var boardingViewModel = new ViewModels.TutorialOnboarding.OnBoardingAnimationViewModel(response.data);
                onBoardingApp.BindingContext = boardingViewModel;
                await Application.Current.MainPage.Navigation.PushAsync(onBoardingApp).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Manual form of the constructor's automatic prompt: same dialog, same Username prefill,
        /// and same replay of the stored password. It has no availability call and no
        /// navigation-stack check.
        /// </summary>
        private async void SmartLoginClicked(object obj)
        {
            var dialogConfig = new AuthenticationRequestConfiguration($"Effettua Login", $"Vuoi effettuare il login con la tua impronta digitale?")
            {
                CancelTitle = "Login con password"
            };


            if (!string.IsNullOrWhiteSpace(await SecureStorage.GetAsync("username").ConfigureAwait(true)))
            {
                var userLogin = await SecureStorage.GetAsync("username").ConfigureAwait(false);
                Username = userLogin;
            }
            if (await SecureStorage.GetAsync("SmartLogin").ConfigureAwait(true) == "Abilitato")
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var result = await CrossFingerprint.Current.AuthenticateAsync(dialogConfig).ConfigureAwait(true);
                    if (result.Authenticated)
                    {
                        var userPassword = await SecureStorage.GetAsync("password").ConfigureAwait(false);
                        Password = userPassword;
                        LoginClicked(null);
                    }

                });

            }
        }
    }

}
