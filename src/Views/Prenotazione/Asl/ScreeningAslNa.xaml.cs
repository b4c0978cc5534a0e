/*
 * Code-behind for a backdrop page whose XAML is compiled at build time and holds no logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione.Asl {
	[Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class ScreeningAslNa : global::Syncfusion.XForms.Backdrop.SfBackdropPage {
		public ScreeningAslNa() {
			// Builds the controls declared in the paired XAML; named elements stay null until
			// then.
			InitializeComponent();
		}
	}
}
