/*
 * Settings page that sets its view model, installs the terms-of-service popup template and manages
 * a switch for fingerprint or face login. On construction it reads two SecureStorage keys: one
 * sets the switch position, the other decides whether the switch can be used at all. Turning the
 * switch on runs a biometric prompt and stores "Abilitato" under "SmartLogin" only on success,
 * while turning it off removes that key. A tutorial button fetches onboarding items for
 * "impostazioni" and pushes an animated walkthrough page.
 */
using System;
using AlleLin.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Buttons;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using AlleLin.Models;
using System.Collections.ObjectModel;
using AlleLin.Models.TutorialOnboarding;
using AlleLin.Views.TutorialOnboarding;
using AlleLin.ViewModels.TutorialOnboarding;
using System.Threading.Tasks;
using Refit;
using Xamarin.Essentials;
using AlleLin.Views.PopUpUtility;

namespace AlleLin.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class SettingPage : ContentPage
    {
        /// <summary>
        /// Becomes true only when the "Sensore" key holds exactly "True"; a missing key leaves it
        /// false.
        /// </summary>
        private bool abilitato = false;
        public SettingPage()
        {
            InitializeComponent();
            BindingContext = new ViewModels.Settings.SettingViewModel();
            popupTerminiServizio.PopupView.ContentTemplate = CreateTermsOfServiceTemplate();

            // The method is async void, so the constructor returns before the storage reads finish
            // and the switch state is applied afterwards.
            ControlloSensore();
        }


        /// <summary>
        ///   <para> Metodo per controllare la pesenza di sensore biometrico e dell'interruttore dell'attivazione dell'impronta</para>
        /// </summary>
        public async void ControlloSensore()
        {
            var versionOs = DeviceInfo.Version;
            // ConfigureAwait(true) resumes on the UI context, which the later writes to
            // SwitchSmartLogin properties need.
            if (await SecureStorage.GetAsync("Sensore").ConfigureAwait(true) == "True")
            {
                abilitato = true;
            }
            if (await SecureStorage.GetAsync("SmartLogin").ConfigureAwait(true) == "Abilitato")
            {
                SwitchSmartLogin.IsOn = true;
            }
            // Example: an OS version of 5.1 has Major 5, so the switch is disabled even when the
            // sensor flag is set.
            if (abilitato == false || versionOs.Major < 6)
            {
                SwitchSmartLogin.IsEnabled = false;
            }


        }

        /// <summary>
        /// Evento per verificare lo stato dell'interruttore dell'impronta
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void SfSwitch_StateChanged(object sender, SwitchStateChangedEventArgs e)
        {
            AuthenticationRequestConfiguration dialogConfig =
                  new AuthenticationRequestConfiguration("Effettua Login",
                  "Vuoi effettuare il login con la tua impronta digitale?");
            // Se attivo effettuo la richiesta di impronta.
            if (SwitchSmartLogin.IsOn == true && await SecureStorage.GetAsync("SmartLogin").ConfigureAwait(true) != "Abilitato")
            {
                var result = await CrossFingerprint.Current.AuthenticateAsync(dialogConfig).ConfigureAwait(true);
                // SE autenticato correttamente SALVO su Keychain/KeyStore il booleano per poter sapere se l'utente è abilitato all'uso dell'impronta
                if (result.Authenticated)
                {
                    if (Device.RuntimePlatform == "iOS")
                    {
                        await DisplayAlert("Attenzione", "Touch/Face id associati con successo", "Ok").ConfigureAwait(true);
                    }
                    else
                    {
                        await DisplayAlert("Attenzione", "Impronta registrata correttamente", "Ok").ConfigureAwait(true);
                    }
                    // The key is written only after the alert is dismissed, and only on a
                    // successful authentication.
                    await SecureStorage.SetAsync("SmartLogin", "Abilitato").ConfigureAwait(true);
                }
                else  //Se non autenticato correttamente ripristino lo stato dell'interruttore.
                {
                    SwitchSmartLogin.IsOn = false;
                }
            }
            else
            {
                // Se l'interruttore dell'impronta viene disabilitato, disabilito l'accesso tramite impronta e rimuovo il booleano
                if (SwitchSmartLogin.IsOn == false)
                {
                    if (Device.RuntimePlatform == "iOS")
                    {
                        await DisplayAlert("Attenzione", "Accesso con impronta/volto disabilitato", "Ok").ConfigureAwait(true);
                    }
                    else
                    {
                        await DisplayAlert("Attenzione", "Accesso con impronta digitale disabilitato", "Ok").ConfigureAwait(true);
                    }
                    // With the key gone, the next ControlloSensore run leaves the switch off.
                    SecureStorage.Remove("SmartLogin");
                }
            }
        }
        
        private async void settingTutorialClicked(object sender, EventArgs e)
        {
            Task<Response<ObservableCollection<Boarding>>> boardingsAsync = Connessioni.Tutorial("impostazioni", true);
            Response<ObservableCollection<Boarding>> resultBoarding = await boardingsAsync.ConfigureAwait(true);

            // Only an empty or whitespace error proceeds; otherwise the method ends without
            // showing anything.
            if (string.IsNullOrWhiteSpace(resultBoarding.errore))
            {
                // Each Boarding gets its own new WalkthroughItemPage before the list is handed to
                // the view model.
                for (int i = 0; i < resultBoarding.data.Count; i++)
                    resultBoarding.data[i].RotatorItem = new WalkthroughItemPage();

                var vistaAnimazione = new OnBoardingAnimationPage();
                var modelloAnimazione = new OnBoardingAnimationViewModel(resultBoarding.data);
                vistaAnimazione.BindingContext = modelloAnimazione;
                // The walkthrough is pushed onto the application's main page navigation stack, not
                // onto a stack owned by this page.
                await Application.Current.MainPage.Navigation.PushAsync(vistaAnimazione).ConfigureAwait(true);
            }
        }
    }
}
