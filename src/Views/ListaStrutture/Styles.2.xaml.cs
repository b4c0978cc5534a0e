using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.ListaStrutture
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[Preserve(AllMembers = true)]
	public partial class Styles : ResourceDictionary
	{
		/// <summary>
		/// Public and parameterless so XAML and the linker-preserved type can be instantiated.
		/// </summary>
		public Styles()
		{
		}
	}
}
