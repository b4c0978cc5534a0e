/*
 * Second card view type, likewise built from its own compiled XAML markup.
 */
using Syncfusion.XForms.Cards;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Layout
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CardRegionAlPI : SfCardView
	{
		public CardRegionAlPI()
		{
			// Applies that markup during construction.
			InitializeComponent();
		}
	}
}
