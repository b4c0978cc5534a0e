/*
 * Label subclass whose look is defined entirely in its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.LabelErrors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelErrorCerchietto : Label
    {
        public LabelErrorCerchietto()
        {
            // Applies the properties set in the XAML to this label.
            InitializeComponent ();
        }
    }
}
