/*
 * Code-behind for the login page. The constructor checks connectivity and permissions, then on the
 * app's first-ever launch fetches the welcome tutorial and pushes a walkthrough page built from
 * it. The shared counter on Connessioni stops the tutorial from starting again when the page is
 * rebuilt, as the popup-closed handler does.
 */
using Syncfusion.XForms.PopupLayout;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using AlleLin.ViewModels.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlleLin.Models;
using AlleLin.Models.TutorialOnboarding;
using AlleLin.Services;
using AlleLin.Views.TutorialOnboarding;
using AlleLin.ViewModels.TutorialOnboarding;

namespace AlleLin.Views.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {

        public Login()
        {
            InitializeComponent();

            try
            {
                Connessioni.ControlloConnessionePopUp();
                Controllo.Permessi();

                if (VersionTracking.IsFirstLaunchEver && Connessioni.primoAvvioLogin == 0)
                {
                    Connessioni.primoAvvioLogin++;
                    // Not awaited, so the constructor returns at once; errors are caught inside
                    // the method itself.
                    TutorialClicked();
                }
            }
            catch(Exception ex)
            {
                DisplayAlertStatic.DisplayAllertCatch(ex.Message, "VersionTracking method", true);
            }
           

        }


        
        private async void TutorialClicked()
        {
            try
            {
                Response<System.Collections.ObjectModel.ObservableCollection<Boarding>> res = await Connessioni.Tutorial("benvenuto", true).ConfigureAwait(true);

                // Only a null or blank error text counts as success; otherwise no page is shown.
                if(string.IsNullOrWhiteSpace(res.errore))
                {
                    for (int i = 0; i < res.data.Count; i++)
                    {
                        // Each tutorial item gets its own walkthrough page before the view model
                        // wraps the collection.
                        res.data[i].RotatorItem = new WalkthroughItemPage();
                    }
            
                    OnBoardingAnimationPage page = new OnBoardingAnimationPage();
                    OnBoardingAnimationViewModel vm = new OnBoardingAnimationViewModel(res.data);
                    page.BindingContext = vm;
                    // Pushes through the application's main page navigation rather than this
                    // page's.
                    await Application.Current.MainPage.Navigation.PushAsync(page).ConfigureAwait(true);
                }
               
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "TutorialClicked method", true).ConfigureAwait(true);
            }
        }

        private void popupLayoutASL_Closed(object sender, EventArgs e)
        {
            // A binding context of any other type, or a false flag, leaves the current page in
            // place.
            if (BindingContext is LoginPageViewModel loginViewModel && loginViewModel.controlloPopUpAsl == true)
                Application.Current.MainPage = new NavigationPage(new Login());
        }
    }
}
