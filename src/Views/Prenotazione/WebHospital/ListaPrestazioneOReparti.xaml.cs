/*
 * Shows the services from a response in a list and, when one is picked, hands it to the view model
 * passed in by the caller, then leaves the page.
 */
using System.Collections.Generic;
using AlleLin.Models.Prenotazione.WebHospital;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.ViewModels.Prenotazione.WebHospital;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione.WebHospital
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaPrestazioneOReparti : ContentPage
    {
        /// <summary>
        /// The caller's instance, so the selection reaches the page that opened this one.
        /// </summary>
        ControlloPrestazioniImpegnativaViewModel viewModel;
        List<PrestazioniWebHospital> listaPrest;
        public ListaPrestazioneOReparti(ResponseListPrestazioni listaPrestazioniDaSelezionare, 
            ControlloPrestazioniImpegnativaViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            listaPrest = listaPrestazioniDaSelezionare.listaPrestazioni;
            ListView.ItemsSource = listaPrest;
        }

        void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A selection that is not this type, or a cleared one, gives null, which is still
            // passed on.
            var listaPres = e.SelectedItem as PrestazioniWebHospital;

            viewModel.AggiornaLista(listaPres);

            // Pops only after the view model has the selection.
            Navigation.PopAsync();
        }
    }
}
