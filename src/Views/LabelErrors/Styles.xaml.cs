using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.LabelErrors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
    }
}
