using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione
{
	[Preserve(AllMembers = true)]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Styles : ResourceDictionary
	{
		/// <summary>
		/// Shared resource dictionary for the booking screens; Preserve keeps its members from
		/// being stripped by the linker.
		/// </summary>
		public Styles()
		{
			InitializeComponent();
		}
	}
}
