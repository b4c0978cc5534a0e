/*
 * A resource dictionary filled from its paired, precompiled XAML markup and kept whole by the
 * linker.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Contacts
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Without this call, none of the XAML-defined entries are added.
            InitializeComponent();
        }
    }
}
