/*
 * Code-behind for a Xamarin.Forms page whose layout is compiled from XAML and loaded in the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione.Asl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SceltaScreeningDaPrenotare : ContentPage
    {
        public SceltaScreeningDaPrenotare()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
