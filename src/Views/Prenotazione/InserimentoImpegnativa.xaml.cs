#region Imports

using static AlleLin.Services.DisplayAlertStatic;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using AlleLin.Services;
using AlleLin.ViewModels.Prenotazione;
using AlleLin.ViewModels.TutorialOnboarding;
using AlleLin.Views.TutorialOnboarding;
using AlleLin.Models.TutorialOnboarding;
using System.Collections.ObjectModel;
using AlleLin.Models;

#endregion Imports

namespace AlleLin.Views.Prenotazione
{
    /// <summary>
    /// Pagina per l'inserimento dei dettagli relativi a un'impegnativa.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InserimentoImpegnativa : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        public InserimentoImpegnativa()
        {
            InitializeComponent();
        }//InserimentoImpegnativa

        /// <summary>
        /// Gestisce l'evento click sul tutorial della prenotazione, visualizza la pagina di tutorial.
        /// </summary>
        private async void prenotazioneTutorialClicked(object sender, EventArgs e)
        {
            // If the server returns a non-empty error text, nothing is shown and no retry happens;
            // only thrown exceptions lead to the retry below.
            try
            {
                //prendo il tutorial dal server
                Response<ObservableCollection<Boarding>> tutorialRisposta = await Connessioni.Tutorial("prenotazione", false).ConfigureAwait(true);

                //controllo che non ci sia stato un errore nel prendere il tutorial
                if (String.IsNullOrWhiteSpace(tutorialRisposta.errore))
                {
                    //aggiungo ad ogni elemento del tutorial la sua pagina di walkthrough
                    for (int i = 0; i < tutorialRisposta.data.Count; i++) tutorialRisposta.data[i].RotatorItem = new WalkthroughItemPage();
                    //creo la pagina con il tutorial e la collego al relativo viewmodel
                    OnBoardingAnimationPage onBoardingAnimationPage = new OnBoardingAnimationPage();
                    // Each Boarding item already carries its own WalkthroughItemPage at this
                    // point, so the view model receives ready-to-display rotator items.
                    OnBoardingAnimationViewModel onBoardingAnimationViewModel = new OnBoardingAnimationViewModel(tutorialRisposta.data);
                    onBoardingAnimationPage.BindingContext = onBoardingAnimationViewModel;
                    // ConfigureAwait(true) keeps the continuation on the UI thread, which page
                    // navigation requires.
                    await Application.Current.MainPage.Navigation.PushAsync(onBoardingAnimationPage).ConfigureAwait(true);
                }
            }
            catch (Exception exc)
            {
                //gestisco l'errore che mi potrebber essere generato, visualizzo errore e riprovo l'operazione
                await DisplayAllertCatch(exc.Message, "prenotazioneTutorial", true).ConfigureAwait(true);
                // On any exception the error is shown and the whole fetch is tried again by
                // calling this handler recursively; there is no retry limit, so a persistent
                // failure keeps prompting until the call succeeds.
                prenotazioneTutorialClicked(null, null);
            }
        }//prenotazioneTutorialClicked

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The cast assumes the BindingContext is a PrenotazioneViewModel; any other type gives
            // null and the next call throws.
            PrenotazioneViewModel PrenotazioneViewModel = BindingContext as PrenotazioneViewModel;
            // The sheet and its list must be handed to the view model before contacts are loaded,
            // since loading fills them.
            PrenotazioneViewModel.Inizializza(bottomSheet, bottomsheetListView);
            await PrenotazioneViewModel.RicezioneContattiAsync().ConfigureAwait(true);
        }//OnAppearing

        /// <summary>
        /// Il metodo riceve l'evento di trascinamento e lo passa al view model.
        /// </summary>
        private void PanGestureRecognizer_OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            // Unlike OnAppearing, a missing view model here just ignores the drag.
            PrenotazioneViewModel viewModel = BindingContext as PrenotazioneViewModel;
            if (viewModel != null)
            {
                viewModel.PanGestureRecognizer_PanUpdated(e, this, 0);
            }
        }//PanGestureRecognizer_OnPanUpdated
    }
}
