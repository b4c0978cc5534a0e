/*
 * Sets up the application when it is constructed: version tracking, component licensing, a splash
 * page inside a navigation page as the first screen, OneSignal push notifications and a
 * connectivity handler. On start and on resume it asks the platform's IEnvironment service for the
 * operating system theme, then swaps the merged resource dictionaries so styles follow the
 * system's light or dark setting.
 */
using System;
using System.Collections.Generic;
using AlleLin.Services;
using AlleLin.Themes;
using AlleLin.Views.SplashScreen;
using Xamarin.Forms;
using Xamarin.Essentials;
using AlleLin.Views;
using Syncfusion.Licensing;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using AlleLin.StringResources;
using Plugin.StoreReview;
using AlleLin.Models;

namespace AlleLin
{
    public partial class App : Application
    {
        public static string BaseImageUrl { get; } = "https://cdn.syncfusion.com/essential-ui-kit-for-xamarin.forms/common/uikitimages/";
        public static int screenHeight;
        public static int screenWidth;

        public App()
        {
            InitializeComponent();

            VersionTracking.Track();

            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");

            MainPage = new NavigationPage(new SplashScreen());

            // Full logging goes to the log output, and no log messages are shown as visual alerts.
            OneSignal.Current.SetLogLevel(LOG_LEVEL.VERBOSE, LOG_LEVEL.NONE);

            // Automatic permission prompting and in-app launch URLs are turned off, and a
            // notification that arrives while the app is in focus is shown as an in-app alert.
            OneSignal.Current.StartInit(AppResources.OneSignalAppID)
                        .Settings(new Dictionary<string, bool>() {
                            { "kOSSettingsKeyAutoPrompt", false },
                            { "kOSSettingsKeyInAppLaunchURL", false }
                        })
                         .InFocusDisplaying(OSInFocusDisplayOption.InAppAlert)
                         .EndInit();

            OneSignal.Current.RegisterForPushNotifications();

            // Connectivity changes are sent to the static handler on Connessioni.
            Connectivity.ConnectivityChanged += Connessioni.Connectivity_ConnectivityChanged;
        }

        protected override async void OnStart()
        {
            // The theme is awaited before base.OnStart runs, so the first theme is applied before
            // the base start logic.
            var theme = await DependencyService.Get<IEnvironment>().GetOperatingSystemTheme();
            SetTheme(theme);
            base.OnStart();
        }

        protected override void OnSleep()
        {
        }

        protected override async void OnResume()
        {
            base.OnResume();
            var theme = await DependencyService.Get<IEnvironment>().GetOperatingSystemTheme();
            SetTheme(theme);
        }

        private void SetTheme(Theme theme)
        {
            var mergedDictionaries = Current.Resources.MergedDictionaries;
            // Clearing first keeps exactly one theme dictionary merged, so repeated resumes do not
            // stack themes. It also removes any other merged dictionaries.
            mergedDictionaries.Clear();

            if (theme == Theme.Dark)
            {
                // Only Android gets a status bar style call. Other platforms only swap the
                // dictionary.
                if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                {
                    DependencyService.Get<IStatusBarStyleManager>().SetDarkTheme();
                }
                mergedDictionaries.Add(new DarkTheme());
            }
            else
            {
                // Any theme value other than Dark ends up here and gets the light dictionary.
                if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                {
                    DependencyService.Get<IStatusBarStyleManager>().SetLightTheme();
                }

                mergedDictionaries.Add(new LightTheme());
            }
        }
    }
}
