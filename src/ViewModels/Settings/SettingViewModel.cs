/*
 * Backs the settings screen: the constructor binds each Command to one handler, and the handlers
 * push pages onto the current main page's navigation stack, open fixed web addresses in the system
 * browser, or call Connessioni and show the result. Service calls return a Response where a blank
 * errore means success and data is used; otherwise errore is shown through DisplayAlertStatic.
 * Several handlers do their work inside Task.Run and switch back with
 * Device.BeginInvokeOnMainThread before creating or pushing pages. The terms of service are
 * exposed as two notifying properties filled from SecureStorage.
 */
using AlleLin.StringResources;
using AlleLin.ViewModels.TutorialOnboarding;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using AlleLin.Views.TutorialOnboarding;
using AlleLin.Views.Prenotazione;
using AlleLin.Models;
using AlleLin.Models.TutorialOnboarding;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.Views.AboutUs;
using AlleLin.Views.Settings;
using AlleLin.Views.Contacts;
using AlleLin.Views.Contattaci;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Essentials;
using ZXing;

namespace AlleLin.ViewModels.Settings
{
    [Preserve(AllMembers = true)]
    public class SettingViewModel : BaseViewModel
    {
        private bool _isOpenTerminiServizio = false;
        private string _urlTerminiServizio = "";

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged;
        /// TermsServiceClicked sets it to true after filling UrlTerminiServizio.
        /// </summary>
        public bool IsOpenTerminiServizio
        {

            get { return _isOpenTerminiServizio; }
            set
            {
                _isOpenTerminiServizio = value;
                NotifyPropertyChanged(nameof(IsOpenTerminiServizio));
            }
        }
        /// <summary>
        /// Filled from SecureStorage by TermsServiceClicked; SecureStorage.GetAsync yields null
        /// when the key is absent, so this can become null.
        /// </summary>
        public string UrlTerminiServizio
        {
            get { return _urlTerminiServizio; }
            set
            {
                _urlTerminiServizio = value;
                NotifyPropertyChanged(nameof(UrlTerminiServizio));
               
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingViewModel"/> class.
        /// </summary>
        public SettingViewModel()
        {
            // Handlers with no parameter (ScaricaDatiUtenteMethod, LogoutClicked, InfoMethod) go
            // through the parameterless Command overload and ignore any CommandParameter.
            this.BackButtonCommand = new Command(BackButtonClicked);
            this.EditProfileCommand = new Command(EditProfileClicked);
            this.ChangePasswordCommand = new Command(ChangePasswordClicked);
            this.FingerPrintCommand = new Command(LinkAccountClicked);
            this.HelpCommand = new Command(HelpClicked);
            this.TermsCommand = new Command(TermsServiceClicked);
            this.PolicyCommand = new Command(PrivacyPolicyClicked);
            this.FAQCommand = new Command(FAQClicked);
            this.ContattaciCommand = new Command(ContattaciCliked);
            this.LogoutCommand = new Command(LogoutClicked);
            this.RichiestaDatiCommand = new Command(ScaricaDatiUtenteMethod);
            this.InfoCommand = new Command(InfoMethod);
            this.HelpVideoCommand = new Command(VideoTutorialClicked);
        }
        #region Command

        /// <summary>
        /// Gets or sets the Back button command.
        /// </summary>
        public Command BackButtonCommand { get; set; }
        /// <summary>
        /// gets or sets to contattaci
        /// </summary>
        public Command ContattaciCommand { get; set; }
        /// <summary>
        /// Gets or sets the edit profile command.
        /// </summary>
        public Command EditProfileCommand { get; set; }

        /// <summary>
        /// Gets or sets the change password command.
        /// </summary>
        public Command ChangePasswordCommand { get; set; }

        /// <summary>
        /// Gets or sets the link account command.
        /// </summary>
        public Command FingerPrintCommand { get; set; }

        /// <summary>
        /// Gets or sets the help command.
        /// </summary>
        public Command HelpCommand { get; set; }

        public Command HelpVideoCommand { get; set; }

        /// <summary>
        /// Gets or sets the terms service command.
        /// </summary>
        public Command TermsCommand { get; set; }

        /// <summary>
        /// Gets or sets the privacy policy command.
        /// </summary>
        public Command PolicyCommand { get; set; }

        /// <summary>
        /// Gets or sets the FAQ command.
        /// </summary>
        public Command FAQCommand { get; set; }

        /// <summary>
        /// Gets or sets the logout command.
        /// </summary>
        public Command LogoutCommand { get; set; }

        public Command InfoCommand { get; set; }

        public Command RichiestaDatiCommand { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Performs the Back button clicked action.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void BackButtonClicked(object obj)
        {
        }

        /// <summary>
        /// Asks for confirmation first. On yes, it asks the service to email the user's stored data
        /// and shows either the returned message or the error text. A no answer ends the method
        /// with no service call.
        /// </summary>
        private async void ScaricaDatiUtenteMethod()
        {
            var response = await DisplayAlertStatic.DisplayAllertMessageQuestion("Vuoi ricevere per email i dati salvati dalla piattaforma e-CUPT?", true);

            if (response)
            {
                Response<String> responseString = await Connessioni.infoPersonaliEmail().ConfigureAwait(true);
                try
                {
                    // A blank errore means success, and data holds the text to show.
                    if (string.IsNullOrWhiteSpace(responseString.errore))
                    {
                       await DisplayAlertStatic.DisplayAllertMessage(responseString.data, true);
                    }
                    else
                    {
                       await DisplayAlertStatic.DisplayAllertMessage(responseString.errore, true);
                    }
                }
                catch (Exception e)
                {
                    await DisplayAlertStatic.DisplayAllertCatch(e.Message, "Errore generico", true);
                }
            }
        }

        /// <summary>
        /// Performs the Edit Profile clicked action.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void EditProfileClicked(object obj)
        {
            try
            {
                // Contact data is fetched inside Task.Run without being awaited, so the handler
                // returns at once and the page is pushed later from the main thread.
                Task.Run(async () =>
                    {
                        Response<DatiUtenza> response = await Connessioni.DatiContattoPrincipale().ConfigureAwait(true);

                        if (string.IsNullOrWhiteSpace(response.errore))
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                var vista = new DettagliContatto(true);
                                // Blank email and phone fields are replaced with "Non disponibile"
                                // on the response object itself. That object then becomes the
                                // page's BindingContext, so the page shows this text instead of an
                                // empty field.
                                if (string.IsNullOrWhiteSpace(response.data.email))
                                {
                                    response.data.email = "Non disponibile";
                                }

                                if (string.IsNullOrWhiteSpace(response.data.numeroCellulare))
                                {
                                    response.data.numeroCellulare = "Non disponibile";
                                }

                                if (string.IsNullOrWhiteSpace(response.data.numeroFisso))
                                {
                                    response.data.numeroFisso = "Non disponibile";
                                }

                                vista.BindingContext = response.data;
                                // ConfigureAwait(false) only affects code after the push, and none
                                // follows inside this callback.
                                await Application.Current.MainPage.Navigation.PushAsync(vista).ConfigureAwait(false);

                            
                            });
                        }
                        else
                        {
                            // On a service error no page is pushed; only errore is shown.
                            await DisplayAlertStatic.DisplayAllertMessage(response.errore, true);
                        }
                    });
            }
            catch (Exception e)
            {
                DisplayAlertStatic.DisplayAllertCatch(e.Message, "Edit profile in setting view model", true);
            }
        }

        /// <summary>
        /// Performs the Change Password clicked action.
        /// </summary>
        /// <param name="obj">The object.</param>
        private async void ChangePasswordClicked(object obj)
        {
            try
            {
                // The awaited task only queues a main-thread callback, so the await finishes
                // before the check and navigation below have run.
                await Task.Run(async () =>
                {
                    Device.BeginInvokeOnMainThread(async () => 
                    {
                        // Ordinal string comparison with the literal "true": any other value,
                        // including "True" or null, leads to the password page.
                        if (AppResources.BooleanFunzioniBeta == "true")
                        {
                            await DisplayAlertStatic.DisplayAllertMessagebloccoFunzioniBeta();
                        }
                        else
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new ModificaPasswordPage(false)).ConfigureAwait(false);
                        }
                    });
                });
            }
            catch (Exception ex)
            {
                await App.Current.MainPage.DisplayAlert("Attenzione",ex.Message,"ok");
            }

        }
         
        /// <summary>
        /// Performs the Link account clicked action.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void LinkAccountClicked(object obj)
        {
        }
        
        private void TermsServiceClicked(object obj)
        {
            // Reads the stored terms address on a thread-pool thread. The URL is assigned before
            // IsOpenTerminiServizio turns true, so anything reacting to the open flag already sees
            // the address. Both setters therefore raise PropertyChanged from that background
            // thread.
            Task.Run(async () =>{
                var urlTerminiServizio = await SecureStorage.GetAsync("TerminiServizio").ConfigureAwait(true);
                UrlTerminiServizio = urlTerminiServizio;
                IsOpenTerminiServizio = true;
            });
        }

        private void PrivacyPolicyClicked(object obj)
        {
        }

        private async void FAQClicked(object obj)
        {
            // Opens a fixed FAQ address in the system browser through Xamarin.Essentials.
            await Xamarin.Essentials.Browser.OpenAsync("https://www.portale-prenotazioni.example/faq");
        }

        private async void VideoTutorialClicked(object obj)
        {
            // Same as FAQClicked, for the video tutorial address.
            await Xamarin.Essentials.Browser.OpenAsync("https://www.portale-prenotazioni.example/videotutorial");
        }

        private void ContattaciCliked(object obj) 
        {
            try
            {
                // The push happens on the main thread via BeginInvokeOnMainThread; the surrounding
                // Task.Run is not awaited, so the handler returns before the page appears.
                Task.Run(async () =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new ContactUsPage()).ConfigureAwait(false);
                    });
                });
            }
            catch (Exception er)
            {
                DisplayAlertStatic.DisplayAllertCatch(er.Message, "Contattaci clicked", true);
            }

         }

        /// <summary>
        /// Performs the Help button clicked action.
        /// </summary>
        /// <param name="obj">The object.</param>
        private async void HelpClicked(object obj)
        {
           // Loads the "benvenuto" tutorial items from the service; on a non-blank errore nothing
           // is shown and no page opens.
           var response = await Connessioni.Tutorial("benvenuto",true).ConfigureAwait(true);
            

            if (string.IsNullOrWhiteSpace(response.errore))
            {
                // Each item gets its own new WalkthroughItemPage. OnBoardingAnimationViewModel's
                // constructor sets each RotatorItem's BindingContext to its item and would throw
                // on a null RotatorItem.
                for (int i = 0; i < response.data.Count; i++)
                {
                    response.data[i].RotatorItem = new WalkthroughItemPage();
                }

                var view = new OnBoardingAnimationPage();

                // The view model receives this same collection, so its Boardings are these items
                // with their pages already attached.
                var viewModel = new OnBoardingAnimationViewModel(response.data);

                view.BindingContext = viewModel;

                await Application.Current.MainPage.Navigation.PushAsync(view).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Performs the Logout button clicked action.
        /// </summary>
        public void LogoutClicked()
        {
        }
    
        private async void InfoMethod()
        {
            try
            {
                // Pushes the about page; a navigation failure is shown as an alert tagged
                // "infoMethodSetting".
                await Application.Current.MainPage.Navigation.PushAsync(new AboutUsSimplePage()).ConfigureAwait(true);

            }
            catch (Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "infoMethodSetting", true);
            }
        }


        #endregion
    }
}
