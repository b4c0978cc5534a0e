/*
 * Code-behind for a Xamarin.Forms page whose constructor only loads the layout compiled from its
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlleLin.ViewModels.Prenotazione;
using Syncfusion.ListView.XForms;

namespace AlleLin.Views.Prenotazione.Asl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaStruttureProposteAsl : ContentPage
    {
        public ListaStruttureProposteAsl()
        {
            // Controls named in the XAML stay null until this call returns.
            InitializeComponent();
        }

    }
}
