/*
 * Code-behind for a BoxView whose compiled XAML markup is loaded when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Layout
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SeparatorRegion : BoxView
	{
        public SeparatorRegion()
		{
			InitializeComponent();
		}
	}
}
