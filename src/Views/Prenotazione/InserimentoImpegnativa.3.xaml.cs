using AlleLin.Entita;
using AlleLin.Interfacce;
using AlleLin.Model;
using AlleLin.ViewModel;
using Syncfusion.XForms.Backdrop;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class InserimentoImpegnativa : SfBackdropPage
  {
  }
}
