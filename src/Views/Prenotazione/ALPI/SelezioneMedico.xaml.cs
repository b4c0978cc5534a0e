/*
 * Code-behind for a page that forwards its events to a TabbedALPIViewModel taken from
 * BindingContext: search text changes, page appearance and pan gestures. Each handler casts
 * BindingContext with "as" and does nothing when it is not that view model.
 */
using AlleLin.ViewModels.Prenotazione.WebHospital.Alpi;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione.ALPI
{
    /// <stereotype>view</stereotype>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelezioneMedico : ContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelezioneMedico" /> class.
        /// </summary>
        public SelezioneMedico()
        {
            this.InitializeComponent();
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // NewTextValue holds the text after the edit.
            string search = e.NewTextValue;

            TabbedALPIViewModel viewModel = BindingContext as TabbedALPIViewModel;

            if (viewModel != null)
            {
                viewModel.CercaMedico(search);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            TabbedALPIViewModel viewModel = BindingContext as TabbedALPIViewModel;

            if (viewModel != null)
            {
                // Runs on every appearance, not just the first, handing over the bottomSheet and
                // bottomsheetListView elements declared in XAML.
                viewModel.Inizializza(bottomSheet, bottomsheetListView);
            }

        }

        private void PanGestureRecognizer_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            TabbedALPIViewModel viewModel = BindingContext as TabbedALPIViewModel;

            if (viewModel != null)
            {
                // The page itself is passed along with the gesture arguments.
                viewModel.PanGestureRecognizer_PanUpdated(e,this);
            }

        }
    }
}
