using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.ListaStrutture
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaStrutturePage : ContentPage
    {
        public ListaStrutturePage()
        {
            // Builds the XAML controls; named entries stay null until this runs.
            InitializeComponent();
        }
    }
}
