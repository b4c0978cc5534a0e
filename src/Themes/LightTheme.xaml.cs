/*
 * Code-behind for a resource dictionary whose XAML is compiled at build time.
 */
namespace AlleLin.Themes
{
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class LightTheme : global::Xamarin.Forms.ResourceDictionary
    {
        
        public LightTheme()
        {
            // Fills this dictionary with the resources declared in the XAML; skipping it leaves
            // the dictionary empty.
            this.InitializeComponent();
        }
    }
}
