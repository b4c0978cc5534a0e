using AlleLin.Views.IsBusy;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Backdrop;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Appuntamenti
{
    public partial class AppuntamentoInDettaglio : SfBackdropPage
    {
    }
}
