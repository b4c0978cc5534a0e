/*
 * Text entry field whose settings come from its own compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Layout
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EntryRegion : Entry
	{
		public EntryRegion()
		{
			// Applies that markup when constructed.
			InitializeComponent();
		}
	}
}
