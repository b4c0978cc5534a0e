/*
 * Shows the departments of one PrestazioniCyriDex as a list, and on a tap hands the chosen
 * department and that same object to the view model's AggiornaLista, then closes the page.
 */
using AlleLin.Models.Prenotazione.FennoDex;
using AlleLin.ViewModels.Prenotazione.FennoDex;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione.FennoDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaPrestazioneORepartiCyriDex : ContentPage
    {
        ControlloPrestazioniImpegnativaFennoDexViewModel viewModelCyriDex;
        PrestazioniCyriDex listaPrestDradeNix;
        public ListaPrestazioneORepartiCyriDex(PrestazioniCyriDex listaPrestazioniDaSelezionare, ControlloPrestazioniImpegnativaFennoDexViewModel viewModel)
        {
            InitializeComponent();
            viewModelCyriDex = viewModel;
            listaPrestDradeNix = listaPrestazioniDaSelezionare;
            
            // Only the reparti collection is bound, so the rows are departments.
            ListView.ItemsSource = listaPrestDradeNix.reparti;
        }

        void ListView_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A selection that is not a RepartiCyriDex arrives as null.
            var itemSelezionato = e.SelectedItem as RepartiCyriDex;
            viewModelCyriDex.AggiornaLista(itemSelezionato, listaPrestDradeNix);
            // The page is popped with animation only after the view model has been updated.
            Navigation.PopAsync(true);
        }
    }
}
