/*
 * A Xamarin.Forms page whose constructor only builds its controls from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Contattaci
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsPage : ContentPage
    {
        double frameWidth;

        public ContactUsPage ()
		{
			InitializeComponent ();
		}
	}
}
