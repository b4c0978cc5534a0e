/*
 * A page that hands all its logic to the TabbedALPIViewModel held in its BindingContext, so that
 * context must be set before the page shows. It passes the search text, its bottom sheet controls
 * and pan gestures to that view model.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlleLin.ViewModels.Prenotazione.WebHospital.Alpi;

namespace AlleLin.Views.Prenotazione.ALPI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelezionePrestazione : ContentPage
    {
        public SelezionePrestazione()
        {
            InitializeComponent();
           
        }


        void SearchBar_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // NewTextValue is the whole current text of the search bar, not just the typed change.
            var cercaTesto = e.NewTextValue;

            var viewModel = this.BindingContext as TabbedALPIViewModel;
            viewModel.CercaPrestazioni(cercaTesto);

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

          
            var viewModel = this.BindingContext as TabbedALPIViewModel;
            // This runs on every appearance, handing over the XAML-named bottom sheet and its
            // list.
            viewModel.Inizializza(bottomSheet,bottomsheetListView);


        }

        void PanGestureRecognizer_PanUpdated(object sender, Xamarin.Forms.PanUpdatedEventArgs e)
        {
            var viewModel = this.BindingContext as TabbedALPIViewModel;
            // The page itself goes along with the gesture data.
            viewModel.PanGestureRecognizer_PanUpdated(e, this, 0);
        }
    }
}
