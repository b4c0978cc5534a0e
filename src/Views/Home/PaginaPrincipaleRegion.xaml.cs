/*
 * Page loaded from compiled XAML that calls ControlloServizi on its PaginaPrincipaleViewModel
 * binding context each time it appears, before the base appearing logic runs.
 */
using AlleLin.ViewModels.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaginaPrincipaleRegion : ContentPage
    {
        public PaginaPrincipaleRegion()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // The binding context must already be a PaginaPrincipaleViewModel: any other type
            // makes this cast throw.
            var vm = (PaginaPrincipaleViewModel)this.BindingContext;
            vm.ControlloServizi();

            base.OnAppearing();
        }
    }
}
