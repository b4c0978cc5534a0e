/*
 * Code-behind for a compiled XAML page whose constructor only builds its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.TutorialOnboarding
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnBoardingAnimationPage : ContentPage
    {
        public OnBoardingAnimationPage()
        {
            // Named elements from the XAML stay null until this call runs.
            InitializeComponent();
        }
    }
}
