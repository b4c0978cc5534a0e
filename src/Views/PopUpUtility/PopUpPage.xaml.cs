/*
 * Code-behind for a Syncfusion popup layout that loads its compiled XAML content when constructed.
 */
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.PopUpUtility
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpPage : SfPopupLayout
    {
        public PopUpPage()
        {
            InitializeComponent();
        }
    }
}
