/*
 * A Xamarin.Forms content page whose layout comes from compiled XAML markup, with no code-side
 * logic beyond building that layout.
 */
using System.Xml.Serialization;
using AlleLin.ViewModels.Valutaci;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Syncfusion.XForms.Buttons;
using System.CodeDom.Compiler;

namespace AlleLin.Views.Valutaci {
	[global::Xamarin.Forms.Internals.PreserveAttribute(AllMembers=true)]
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class ReviewPage : global::Xamarin.Forms.ContentPage {
		
		public ReviewPage() {
			// Builds the controls declared in the page's XAML; named XAML elements stay null until
			// this call has run.
			this.InitializeComponent();
		}
	}
}
