using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.SplashScreen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        /// <summary>
        /// Code-behind for the XAML style dictionary used by splash screen pages.
        /// </summary>
        public Styles()
        {
            // Loads the style definitions from markup; the dictionary stays empty without this
            // call.
            InitializeComponent();
        }
    }
}
