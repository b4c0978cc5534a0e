/*
 * Resource dictionary filled from its paired XAML, which is compiled at build time and kept by the
 * linker.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.ListaStrutture
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class Styles : ResourceDictionary
    {
        public Styles ()
        {
            // Loads the XAML resources; without this call the dictionary stays empty.
            InitializeComponent ();
        }
    }
}
