/*
 * Shows the payment history page and its empty state and tutorial. A single empty-state view with
 * fixed messages is created with the page, and callers add it to or remove it from the history
 * grid. The tutorial button requests the "storico" slides, gives each one a walkthrough page,
 * binds them to an onboarding view model and pushes that page, showing an alert on any exception.
 */
using AlleLin.Models;
using AlleLin.Models.TutorialOnboarding;
using AlleLin.Services;
using AlleLin.ViewModels;
using AlleLin.ViewModels.TutorialOnboarding;
using AlleLin.Views.ErrorAndEmpty;
using AlleLin.Views.TutorialOnboarding;
using System;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace AlleLin.Views.Pagamenti
{
    using Xamarin.Forms;

    using Plugin.StoreReview;








    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class StoricoPagamentiPage : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        /// <summary>
        /// One instance per page, so the Remove call takes out the same view that VisualizzaNoItem
        /// added.
        /// </summary>
        NoItemPage noItem = new NoItemPage("Ops non hai uno storico da visualizzare", "Vai nella sezione pagamenti per pagare", "noitem");
        public StoricoPagamentiPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// gestisco la visualizzazione della pagina, se non ci sono itemm visualizzo la pagina da aggiungere
        /// </summary>
        public void VisualizzaNoItem()
        {
            // Placed at column 0, row 0 of gridStorico, covering whatever else occupies that cell.
            gridStorico.Children.Add(noItem, 0, 0);
        }
        /// <summary>
        /// metodo per rimuovere la schermata de nessun item
        /// </summary>
        public void rimuoviVisualizzaNoItem()
        {
            gridStorico.Children.Remove(noItem);
        }
        private async void storicoTutorialClicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                var resultEnd = await Connessioni.Tutorial("storico", true).ConfigureAwait(true);
                // An error text means nothing is shown.
                if (String.IsNullOrWhiteSpace(resultEnd.errore))
                {
                    for (int i = 0; i < resultEnd.data.Count; i++)
                    {
                        // Each slide gets its own page instance as its rotator content.
                        resultEnd.data[i].RotatorItem = new WalkthroughItemPage();
                    }

                    var main = new OnBoardingAnimationPage();
                    var context = new OnBoardingAnimationViewModel(resultEnd.data);
                    main.BindingContext = context;
                    // Pushed through the application's main page navigation, not this page's own
                    // Navigation.
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(main).ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                // Because the handler is async void, exceptions are only reported here and go no
                // further.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "StoricoTutorial", true).ConfigureAwait(true);
            }
        }
    }

}
