/*
 * Code-behind for a Syncfusion backdrop page that shows booked referrals in a list, can overlay a
 * shared empty-state view on its grid, and opens a walkthrough tutorial loaded from a service. The
 * constructor builds the XAML first, then gives each referral card a reference to this page. The
 * tutorial handler fetches the entries, gives each one its own item page and pushes the onboarding
 * page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlleLin.Models.TutorialOnboarding;
using AlleLin.Services;
using AlleLin.Views.ErrorAndEmpty;
using AlleLin.Views.TutorialOnboarding;
using AlleLin.ViewModels.TutorialOnboarding;

using System.Net.Http;
using Xamarin.Essentials;
using Syncfusion.XForms.Backdrop;
using System.Runtime.CompilerServices;
using System.Text.Json;

[assembly: InternalsVisibleTo("AlleLin.UITests")]
namespace AlleLin.Views.Appuntamenti
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppuntamentoInDettaglio : SfBackdropPage
    {
        /// <summary>
        /// A single instance is created with the page, so showing and hiding always act on the same
        /// view.
        /// </summary>
        NoItemPage noItem = new NoItemPage("Ops non hai appuntamenti", "Vai nella sezione prenotazione per prenotare una visita", "noitem");

        public AppuntamentoInDettaglio()
        {
            InitializeComponent();
            // Each booked prescription is shown as a referral card (ImpegnativaCardTemplate) with its visits and actions.
            ListaImpegnative.ItemTemplate = new DataTemplate(new ImpegnativaCardTemplate { root = this, parentValues = new object[] { this } }.LoadDataTemplate);
        }

        public void VisualizzaNoItem()
        {
            // The view goes in column 0, row 1, and the next line stretches it over rows 1 and 2.
            GridAppuntamenti.Children.Add(noItem, 0, 1);
            Grid.SetRowSpan(noItem, 2);
        }

        public void rimuoviVisualizzaNoItem()
        {
            // If the view was never added, Remove finds nothing and the grid is unchanged.
            GridAppuntamenti.Children.Remove(noItem);
        }

        private async void tutorialAppuntamentiClicked(object sender, EventArgs e)
        {
            try
            {
                var risposta = await Connessioni.Tutorial("appuntamenti", false).ConfigureAwait(true);
                // A non-blank error skips the tutorial and shows no message.
                if (string.IsNullOrWhiteSpace(risposta.errore))
                {
                    for (int i = 0; i < risposta.data.Count;i++)
                    {
                        // Each entry gets a new WalkthroughItemPage, so no rotator item shares a
                        // page with another.
                        risposta.data[i].RotatorItem = new WalkthroughItemPage();
                    }
                    OnBoardingAnimationPage PrenotazioneTutorial = new OnBoardingAnimationPage();
                    OnBoardingAnimationViewModel viewModel = new OnBoardingAnimationViewModel(risposta.data);
                    PrenotazioneTutorial.BindingContext = viewModel;
                    // The page is pushed on the application's main navigation stack, not on this
                    // page's own.
                    await Application.Current.MainPage.Navigation.PushAsync(PrenotazioneTutorial).ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "TutorialAppuntamenti", true).ConfigureAwait(true);
                // After the alert the whole load is started again once; the repeated call passes a
                // null sender, so it does not start the load again itself.
                if (sender != null)
                    tutorialAppuntamentiClicked(null, null);
            }
        }

        private void SfListView_OnScrollStateChanged(object sender, Syncfusion.ListView.XForms.ScrollStateChangedEventArgs e)
        {
            _ = e.ScrollState;
        }
    }
}
