/*
 * Code-behind for a XAML resource dictionary, with its markup compiled ahead of time and its
 * members kept from linker trimming.
 */
namespace AlleLin.Views.Appuntamenti.WebHospital
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class Styles : Xamarin.Forms.ResourceDictionary
    {
        public Styles()
        {
            // Fills the dictionary from its paired XAML markup.
            InitializeComponent();
        }
    }
}
