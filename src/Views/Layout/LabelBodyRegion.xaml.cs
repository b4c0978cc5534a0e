/*
 * Defines a Label subtype whose constructor applies settings from its build-time-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Layout {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LabelBodyRegion : Label {
		public LabelBodyRegion() {
			InitializeComponent ();
		}
	}
}
