using AlleLin.ViewModels.Forms;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlleLin.Themes;

namespace AlleLin.Views.SplashScreen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplashScreen : ContentPage
    {
        private Theme theme;

        public SplashScreen()
        {
            InitializeComponent();

            // Runs after InitializeComponent because ControlloTema writes to AnimationView; it is
            // not awaited, so the check finishes after the constructor returns.
            ControlloTema();
        }

        public async void ControlloTema()
        {
            // ConfigureAwait(true) resumes on the captured context, so the following AnimationView
            // assignment runs back on the UI thread.
            var result = await DependencyService.Get<IEnvironment>().GetOperatingSystemTheme().ConfigureAwait(true);
            theme = result;

            // Only a dark theme changes the animation; any other theme leaves it as it was.
            if (theme == Theme.Dark)
            {
                AnimationView.Animation = "splash_animation.json";
            }
        }
    }
}
