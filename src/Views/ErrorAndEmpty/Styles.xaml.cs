/*
 * Resource dictionary filled from its XAML, which is compiled at build time; the linker keeps all
 * members.
 */
namespace AlleLin.Views.ErrorAndEmpty
{
	[global::Xamarin.Forms.Internals.PreserveAttribute(AllMembers = true)]
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class Styles : global::Xamarin.Forms.ResourceDictionary
	{
		
		public Styles()
		{
			// Without this call, no XAML-defined resources are added.
			InitializeComponent();
		}
	}
}
