/*
 * Backdrop page for payments that can lay a shared empty-state view over GridPagamenti and, from
 * its tutorial handler, fetches the "pagamenti" walkthrough, gives each item a rotator view and
 * pushes an onboarding page bound to that data.
 */
using System;
using AlleLin.Services;
using AlleLin.ViewModels.TutorialOnboarding;
using AlleLin.Views.ErrorAndEmpty;
using AlleLin.Views.TutorialOnboarding;
using Syncfusion.XForms.Backdrop;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Pagamenti.PridaNex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagamentiPagePridaNex : SfBackdropPage
    {
        /// <summary>
        /// A single instance is kept so that adding and removing refer to the same view.
        /// </summary>
        NoItemPage noItem = new NoItemPage("Ops non hai appuntamenti da pagare", "Vai nella sezione prenotazione per prenotare una visita", "noitem");
        public PagamentiPagePridaNex()
        {
            InitializeComponent();
        }
        public void VisualizzaNoItem()
        {
            // Placed at column 0, row 0, over the payment content.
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
                var result = await Connessioni.Tutorial("pagamenti", true).ConfigureAwait(true);
                // A blank errore counts as success; otherwise nothing is shown and no alert
                // appears.
                if (string.IsNullOrWhiteSpace(result.errore))
                {                                     
                    //Passo la view o la lista di string image
                    for (int i = 0; i < result.data.Count; i++)
                        result.data[i].RotatorItem = new WalkthroughItemPage();
                    OnBoardingAnimationPage onBoarding = new OnBoardingAnimationPage();
                    OnBoardingAnimationViewModel onBoardingAnimationView = new OnBoardingAnimationViewModel(result.data);
                    onBoarding.BindingContext = onBoardingAnimationView;
                    await Application.Current.MainPage.Navigation.PushAsync(onBoarding).ConfigureAwait(true);

                }
            }
            catch (Exception ex)
            {
                // Failures from the request or navigation end here, reported with this handler's
                // name.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "pagamentiTutorialPridaNex", true).ConfigureAwait(true);
            }
        }
    }
}
