/*
 * A content view with no logic of its own; its layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.TutorialOnboarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalkthroughItemPage : ContentView
    {
        public WalkthroughItemPage()
        {
            // Builds the elements declared in the XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
