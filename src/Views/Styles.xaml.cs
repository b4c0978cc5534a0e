/*
 * Resource dictionary with the same name, set apart by its namespace and filled from its own
 * compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace AlleLin.Views
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Without this call the dictionary holds no entries.
            InitializeComponent();
        }
    }
}
