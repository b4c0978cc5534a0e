/*
 * Code-behind for a Syncfusion text input layout defined in compiled XAML; constructing it just
 * loads that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.TextInputLayout;

namespace AlleLin.Views.Layout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InputLayoutRegion : SfTextInputLayout
    {
        public InputLayoutRegion()
        {
            InitializeComponent();
        }
    }
}
