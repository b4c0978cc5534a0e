/*
 * Builds a tabbed page whose two tabs, SelezioneMedico and then SelezionePrestazione, bind to one
 * shared TabbedALPIViewModel.
 */
using AlleLin.ViewModels.Prenotazione.WebHospital.Alpi;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione.ALPI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedALPI : TabbedPage
    {
        public TabbedALPI()
        {
            InitializeComponent();
            var contextMedici = new TabbedALPIViewModel();
            var medici = new SelezioneMedico();
            var prestazioni = new SelezionePrestazione();
            // Both pages get the same instance, so their bindings read and write one shared state.
            medici.BindingContext = contextMedici;
            prestazioni.BindingContext = contextMedici;
            Children.Add(medici);
            Children.Add(prestazioni);
        }
    }
}
