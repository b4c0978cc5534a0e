/*
 * Drives the splash screen. The constructor starts background work that waits briefly when offline
 * and then requests a token through Connessioni. Back on the UI thread, it records fingerprint
 * availability in secure storage and replaces the app's main page with Login inside a
 * NavigationPage. IsPlaying, IsEnabled and IsVisible are bindable flags that start as true.
 */
using AlleLin.Services;
using AlleLin.Views.Forms;
using Plugin.Fingerprint;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Forms
{
    public class SplashscreenViewModel : BaseViewModel
    {
        public bool IsPlaying
        {
            get { return _isPlaying; }
            set { _isPlaying = value; NotifyPropertyChanged("IsPlaying"); }
        }
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; NotifyPropertyChanged("IsEnabled"); }
        }
        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; NotifyPropertyChanged("IsVisible"); }
        }

        private bool _isPlaying = true;
        private bool _isEnabled = true;
        private bool _isVisible = true;

        public SplashscreenViewModel()
        {
            try
            {
                // Task.Run returns at once, so the constructor finishes and the splash page stays
                // visible until the queued work swaps the main page.
                Task.Run(async () =>
                    {
                        //chiamate servizio
                        if (Xamarin.Essentials.Connectivity.NetworkAccess != NetworkAccess.Internet)
                        {
                            // Without internet access, the token request is delayed by 2000 ms;
                            // after that it runs whatever the connectivity state.
                            await Task.Delay(2000).ConfigureAwait(true);
                        }
                        await Connessioni.RecezioneTokenWsO2().ConfigureAwait(true);

                        // Page changes have to happen on the UI thread, so this work is marshalled
                        // there after the background call.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            bool IsAvailable=await CrossFingerprint.Current.IsAvailableAsync(false).ConfigureAwait(true);
                            if (IsAvailable == true)
                            {
                                // Only a true result is stored; when no sensor is available, the
                                // "Sensore" key is left as it was.
                                await SecureStorage.SetAsync("Sensore", "True").ConfigureAwait(true);
                            }

                            // Replacing MainPage discards the splash page, and Login becomes the
                            // root of a new navigation stack.
                            Application.Current.MainPage = new NavigationPage(new Login());
                        });
                    });
            }
            catch (Exception eee)
            {
                DisplayAlertStatic.DisplayAllertCatch(eee.Message, "errorPrelevoRotteLogin_RemoveAll", true).ConfigureAwait(true);
            }
        }
    }

}
