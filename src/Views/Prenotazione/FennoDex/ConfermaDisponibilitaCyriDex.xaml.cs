/*
 * Code-behind for a XAML page compiled at build time, whose constructor only builds the declared
 * controls.
 */
using Syncfusion.XForms.Pickers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione.FennoDex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfermaDisponibilitaCyriDex : ContentPage
    {
        public ConfermaDisponibilitaCyriDex()
        {
            // Loads the XAML markup; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
