/*
 * Label subclass with no behaviour of its own; its look comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.LabelErrors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelErrorControlloCampi : Label
    {
        public LabelErrorControlloCampi()
        {
            // Loads the XAML markup into this label.
            InitializeComponent ();
        }
    }
}
