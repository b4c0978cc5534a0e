/*
 * Code-behind for a backdrop page that shows or hides a shared empty-state view in its grid and,
 * from its tutorial handler, fetches the "pagamenti" slides and pushes a walkthrough page built
 * from them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.ViewModels.Pagamenti;
using AlleLin.Views.ErrorAndEmpty;
using Syncfusion.XForms.Backdrop;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlleLin.Services;
using AlleLin.Models.TutorialOnboarding;
using AlleLin.ViewModels.TutorialOnboarding;
using AlleLin.Views.TutorialOnboarding;

namespace AlleLin.Views.Pagamenti
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagamentiPage : SfBackdropPage
    {
        /// <summary>
        /// One NoItemPage instance is reused, so the add and remove methods below act on the same
        /// view object.
        /// </summary>
        NoItemPage noItem = new NoItemPage("Ops non hai appuntamenti da pagare", "Vai nella sezione prenotazione per prenotare una visita", "noitem");
        public PagamentiPage()
        {
            InitializeComponent();
        }
        public void VisualizzaNoItem()
        {
            // Places the empty-state view at row 0, column 0 of GridPagamenti.
            GridPagamenti.Children.Add(noItem, 0, 0);
        }
        public void rimuoviVisualizzaNoItem()
        {
            GridPagamenti.Children.Remove(noItem);
        }
        private async void pagamentiTutorialClicked(object sender, EventArgs e)
        {
            try
            {
                Response<ObservableCollection<Boarding>> response = await Connessioni.Tutorial("pagamenti", true).ConfigureAwait(true);

                // Only an empty or whitespace errore counts as success; otherwise nothing is
                // shown.
                if (string.IsNullOrWhiteSpace(response.errore))
                {
                    for (int i = 0; i < response.data.Count; i++)
                    {
                        // Each slide gets its own new WalkthroughItemPage before the collection is
                        // handed to the view model.
                        response.data[i].RotatorItem = new WalkthroughItemPage();
                    }
                    
                    OnBoardingAnimationPage walktrough = new OnBoardingAnimationPage() { BindingContext = new OnBoardingAnimationViewModel(response.data) };

                    await Application.Current.MainPage.Navigation.PushAsync(walktrough).ConfigureAwait(true);
                }
            }
            catch (Exception er)
            {
                // Exceptions from the fetch or the navigation are reported through
                // DisplayAllertCatch, tagged with this handler's name.
                await DisplayAlertStatic.DisplayAllertCatch(er.Message, "pagamentiTutorial", true).ConfigureAwait(true);
            }
        }
    }
}
