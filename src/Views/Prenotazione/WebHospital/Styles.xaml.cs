/*
 * Resource dictionary whose entries are declared in XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AlleLin.Views.Prenotazione.WebHospital
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Fills this dictionary with the entries declared in its XAML.
            InitializeComponent();
        }
    }
}
