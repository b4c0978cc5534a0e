/*
 * Code-behind for the contacts page, with an empty state, an add-contact action and a tutorial.
 * The constructor reads the contact list from the page's ContactsViewModel and, when it is empty,
 * swaps the list for an empty-state view. The add handler either shows a beta-block alert or opens
 * the add-contact page with a new view model. The tutorial handler fetches onboarding steps from
 * the server and pushes an animation page built from them.
 */
using AlleLin.Models;
using AlleLin.Models.TutorialOnboarding;
using AlleLin.Services;
using AlleLin.StringResources;
using AlleLin.ViewModels.Contacts;
using AlleLin.ViewModels.Forms;
using AlleLin.ViewModels.TutorialOnboarding;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlleLin.Views.ErrorAndEmpty;
using System.Collections.ObjectModel;
using AlleLin.Views.TutorialOnboarding;
using AlleLin.Views.Forms;

namespace AlleLin.Views.Contacts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaginaContatti : ContentPage
    {
        public PaginaContatti()
        {
            InitializeComponent();

            // This relies on InitializeComponent having already set a ContactsViewModel as
            // BindingContext.
            var cont = (BindingContext as ContactsViewModel).ListaContatti.Count;

            if (cont == 0)
            {
                StacknessunContatto.IsVisible = true;
                ListaContatti.IsVisible = false;

                Views.ErrorAndEmpty.NoItemPage paginaVuota = new NoItemPage("Nessun contatto", "Non hai ancora aggiunto un contatto", "noContacts");
                StacknessunContatto.Children.Add(paginaVuota);
            }
        }

        private async void TapAddContact(object sender, EventArgs e)
        {
            // The beta flag is a string resource, so only the exact text "true" blocks the action.
            if(AppResources.BooleanFunzioniBeta == "true")
                await DisplayAlertStatic.DisplayAllertMessagebloccoFunzioniBeta().ConfigureAwait(true);
            else
            {
                AggiungiContattoPage paginaAggiungi = new AggiungiContattoPage();
                paginaAggiungi.BindingContext = new AggiungiContattoViewModel();
                // The push is discarded, not awaited, so the handler returns before navigation
                // completes.
                _ = Navigation.PushAsync(paginaAggiungi);
            }
        }

        private async void TutorialContattiMethod(object sender, EventArgs e)
        {
            try
            {
                Response<ObservableCollection<Boarding>> response = await Connessioni.Tutorial("contatti", true).ConfigureAwait(true);
                // A blank error means success; on any other error nothing is shown.
                if (String.IsNullOrWhiteSpace(response.errore))
                {
                    for (int i = 0; i < response.data.Count; i++)
                    {
                        // Each step gets its own new WalkthroughItemPage to display it.
                        response.data[i].RotatorItem = new WalkthroughItemPage();
                    }
                    OnBoardingAnimationPage tutorial = new OnBoardingAnimationPage();
                    OnBoardingAnimationViewModel viewModelTutorial = new OnBoardingAnimationViewModel(response.data);
                    tutorial.BindingContext = viewModelTutorial;
                    // This pushes onto the application's main page navigation, not this page's.
                    await Application.Current.MainPage.Navigation.PushAsync(tutorial).ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the request or navigation ends here, tagged with
                // "tutorialContatti".
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "tutorialContatti", true).ConfigureAwait(true);
            }
        }
    }
}
