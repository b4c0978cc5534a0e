/*
 * Syncfusion button whose look comes from its paired XAML, compiled at build time.
 */
using Syncfusion.XForms.Buttons;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Layout
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ButtonRegion : SfButton
	{
		public ButtonRegion()
		{
			// Applies that markup to this button during construction.
			InitializeComponent();
		}
	}
}
