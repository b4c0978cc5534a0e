/*
 * Code-behind for a content page compiled from XAML; it adds no logic beyond building its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.AboutUs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUsSimplePage : ContentPage
    {
        public AboutUsSimplePage()
        {
            InitializeComponent();
        }
    }
}
