/*
 * Backs a XAML resource dictionary that is compiled at build time and filled when constructed.
 */
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione.Asl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : Xamarin.Forms.ResourceDictionary
    {
        public Styles()
        {
            // Loads the entries declared in the matching XAML into this dictionary.
            InitializeComponent();
        }
    }
}
