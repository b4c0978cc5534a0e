/*
 * Code-behind for a XAML resource dictionary that is compiled at build time and kept from linker
 * trimming.
 */
namespace AlleLin.Views.Home
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class Styles : Xamarin.Forms.ResourceDictionary
    {
        public Styles()
        {
            // Fills this dictionary with the resources declared in the paired XAML; without this
            // call it stays empty.
            this.InitializeComponent();
        }
    }
}
