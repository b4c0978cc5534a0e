/*
 * Forwards the page's lifecycle and input events to the ConfermaPrenotazioneALPIViewModel held in
 * BindingContext, which must be that type before any handler runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Syncfusion.ListView.XForms;
using AlleLin.ViewModels.Prenotazione.WebHospital.Alpi;

namespace AlleLin.Views.Prenotazione.ALPI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfermaPrenotazioneALPI : ContentPage
    {
        protected override void OnAppearing()
        {
            base.OnAppearing();
            (BindingContext as ConfermaPrenotazioneALPIViewModel).Inizializza(bottomSheet, bottomSheet1, null);
        }
        private void PanGestureRecognizer_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            var viewModel = BindingContext as ConfermaPrenotazioneALPIViewModel;

            // Passes the page and the view model's own tabellaSelected back into it.
            viewModel.PanGestureRecognizer_PanUpdated(e, this, viewModel.tabellaSelected);
        }

        private void SfComboBox_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            (BindingContext as ConfermaPrenotazioneALPIViewModel).SelezionaPazienteMethod(e.Value);
        }
    }
}
