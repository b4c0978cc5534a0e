/*
 * Resource dictionary whose entries come from its build-compiled XAML markup; Preserve keeps its
 * members from linker removal.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Appuntamenti.ASL
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles:ResourceDictionary
    {
        public Styles()
        {
            // Loads the XAML-defined entries; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
