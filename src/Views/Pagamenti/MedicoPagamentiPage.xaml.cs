/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using AlleLin.ViewModels.Pagamenti;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Pagamenti
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicoPagamentiPage : ContentPage
    {
        public MedicoPagamentiPage()
        {
            // Builds the XAML-declared controls; named elements are null until this call runs.
            InitializeComponent();
        }
    }
}
