/*
 * Xamarin.Forms page whose layout comes entirely from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione.WebHospital
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfermaDisponibilita: ContentPage
    {
        public ConfermaDisponibilita()
        {
            // Builds the controls declared in XAML; named elements are null before this.
            InitializeComponent();
        }
    }
}
