using AlleLin.Models.API;
using AlleLin.ViewModels.ListaStrutture;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.ListaStrutture
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaStrutturePage : ContentPage
    {
        /// <summary>
        /// Builds the page; the XAML must declare the list view and popup that the page shows.
        /// </summary>
        public ListaStrutturePage()
        {
            // Loads the compiled XAML, so named controls are null until this call returns.
            InitializeComponent();
        }
    }
}
