/*
 * Backs a XAML resource dictionary that is compiled at build time, and Preserve keeps its members
 * from being stripped by the linker.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace AlleLin.Views.Pagamenti.PridaNex
{
	[Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
		public Styles()
        {
            // Fills this dictionary with the resources declared in the XAML.
            InitializeComponent();
        }
	}
}
