/*
 * Xamarin.Forms page whose layout comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione.PridaNex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaStrutturePropostePridaNex : ContentPage
    {
        public ListaStrutturePropostePridaNex()
        {
            // Builds the XAML-declared controls, so named elements stay null before this call.
            InitializeComponent();
        }
    }
}
