/*
 * Resource dictionary of XAML-declared styles, compiled at build time and kept from linker
 * trimming.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione.FennoDex
{
	[Preserve(AllMembers = true)]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Styles : ResourceDictionary
	{
		public Styles()
		{
			// Without this call the dictionary stays empty.
			InitializeComponent();
		}
	}
}
