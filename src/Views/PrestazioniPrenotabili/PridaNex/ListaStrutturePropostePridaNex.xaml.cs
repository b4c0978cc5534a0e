/*
 * Code-behind for a Xamarin.Forms page whose layout is declared in XAML and compiled at build
 * time.
 */
using AlleLin.ViewModels.PrestazioniPrenotabili.PridaNex;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.PrestazioniPrenotabili.PridaNex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaStrutturePropostePridaNex : ContentPage
    {
        public ListaStrutturePropostePridaNex()
        {
            // Builds the controls declared in XAML, so any code using named elements must run
            // after this call.
            InitializeComponent();
        }
    }
}
