/*
 * Syncfusion card view styled by its paired XAML, compiled at build time.
 */
using Syncfusion.XForms.Cards;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Layout
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CardRegion : SfCardView
	{
		public CardRegion()
		{
			// Applies that markup to the new card.
			InitializeComponent();
		}
	}
}
