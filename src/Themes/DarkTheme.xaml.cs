/*
 * Compiled XAML resource dictionary whose resources come from its paired markup when it is
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace AlleLin.Themes

{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class DarkTheme : ResourceDictionary

    {

        public DarkTheme()
        {

            // Loads the resources declared in the XAML; without this call the dictionary stays
            // empty.
            InitializeComponent();

        }

    }
}
