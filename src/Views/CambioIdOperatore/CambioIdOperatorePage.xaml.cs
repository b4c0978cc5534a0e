/*
 * Xamarin.Forms page code-behind whose layout is compiled from XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.CambioIdOperatore
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CambioIdOperatorePage : ContentPage
	{
		public CambioIdOperatorePage()
		{
			// Builds the XAML-declared controls, so it must run before using any of them.
			InitializeComponent();
		}
	}
}
