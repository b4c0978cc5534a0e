/*
 * A resource dictionary filled from its paired XAML, compiled at build time and kept by the
 * linker.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Forms
{
	[Preserve(AllMembers = true)]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Styles : ResourceDictionary
	{
		public Styles()
		{
			// Loads the XAML-declared entries; without this call the dictionary stays empty.
			InitializeComponent();
		}
	}
}
