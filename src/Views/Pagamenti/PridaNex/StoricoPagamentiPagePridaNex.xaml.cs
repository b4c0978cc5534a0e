/*
 * Shows a backdrop page for payment history and an on-demand tutorial. The history grid can show
 * or hide a shared empty-state view through two public methods. The tutorial handler fetches the
 * "storico" slides, gives each one a view, binds them to an onboarding view model and pushes the
 * page onto the main navigation stack.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using AlleLin.Models;
using AlleLin.Models.TutorialOnboarding;
using AlleLin.Services;
using AlleLin.Views.ErrorAndEmpty;
using AlleLin.Views.TutorialOnboarding;
using AlleLin.ViewModels.TutorialOnboarding;

using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Pagamenti.PridaNex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StoricoPagamentiPagePridaNex : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        //Views
        NoItemPage noItem = new NoItemPage("Ops non hai uno storico da visualizzare", "Vai nella sezione pagamenti per pagare", "noitem");

        public StoricoPagamentiPagePridaNex()
        {
            InitializeComponent();
        }         

        /// <summary>
        /// Puts the single noItem instance in the grid's first cell, so rimuoviVisualizzaNoItem can
        /// later remove that same view by reference.
        /// </summary>
        public void VisualizzaNoItem()
        {
            GridStorico.Children.Add(noItem, 0, 0);
        }
        public void rimuoviVisualizzaNoItem()
        {
            GridStorico.Children.Remove(noItem);
        }
        async void storicoTutorialClicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // ConfigureAwait(true) keeps the continuation on the captured context, where the
                // page building and navigation below run.
                Response<ObservableCollection<Boarding>> data = await Connessioni.Tutorial("storico", true).ConfigureAwait(true);
                // Navigation happens only when errore is blank; otherwise the handler ends without
                // a message.
                if (string.IsNullOrWhiteSpace(data.errore))
                {
                    // Each slide needs its own WalkthroughItemPage as RotatorItem before the list
                    // reaches the view model.
                    for(int i = 0; i < data.data.Count; i++)
                    {
                        data.data[i].RotatorItem = new WalkthroughItemPage();
                    }

                    var OnBoarding = new OnBoardingAnimationPage();
                    OnBoardingAnimationViewModel OnboardingAnimationViewModel = new OnBoardingAnimationViewModel(data.data);
                    OnBoarding.BindingContext = OnboardingAnimationViewModel;
                    await Application.Current.MainPage.Navigation.PushAsync(OnBoarding).ConfigureAwait(true);
                }
            }
            catch(Exception ex)
            {
                // Any failure while fetching or navigating ends here and is reported with the page
                // tag passed as the second argument.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "storricoTutorialPridaNex", true).ConfigureAwait(true);
            }
        }
    }
}
