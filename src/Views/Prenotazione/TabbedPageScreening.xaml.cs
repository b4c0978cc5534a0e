/*
 * Tabbed page that shows two child pages as tabs and offers a tutorial handler, which fetches the
 * booking walkthrough items, gives each its own page and pushes an animated onboarding page bound
 * to them.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlleLin.ViewModels.Prenotazione;
using AlleLin.ViewModels.TutorialOnboarding;
using AlleLin.Views.TutorialOnboarding;
using System.Threading.Tasks;
using AlleLin.Services;
using AlleLin.Views.Prenotazione.Asl;

namespace AlleLin.Views.Prenotazione
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TabbedPageScreening : TabbedPage
	{
		public TabbedPageScreening()
		{
			InitializeComponent();
			
			// Tabs appear in the order added, so the prescription-entry page is the first tab.
			Children.Add(new InserimentoImpegnativa());
            Children.Add(new ScreeningAslNa());

        }

        private async void prenotazioneTutorialClicked(object sender, EventArgs e)
        {
            try
            {
                // ConfigureAwait(true) keeps the continuation on the UI thread, which the page
                // creation and navigation below need.
                var risp = await Connessioni.Tutorial("prenotazione", false).ConfigureAwait(true);
                // Only a blank error counts as success; otherwise the handler ends silently.
                if (string.IsNullOrWhiteSpace(risp.errore))
                {
                    // Each item gets its own page instance.
                    for (int i = 0; i < risp.data.Count; i++)
                        risp.data[i].RotatorItem = new WalkthroughItemPage();

                    OnBoardingAnimationPage courseBoardingPageRotator = new OnBoardingAnimationPage();
                    var walkthroughViewModel = new OnBoardingAnimationViewModel(risp.data);

                    courseBoardingPageRotator.BindingContext = walkthroughViewModel;

                    await Application.Current.MainPage.Navigation.PushAsync(courseBoardingPageRotator).ConfigureAwait(true);
                }

            }
            catch (Exception ex)
            {
                // Any failure from the request or navigation is reported here instead of escaping
                // the async void handler.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "prenotazioneTutorial", true).ConfigureAwait(true);
            }
        }
    }
}
