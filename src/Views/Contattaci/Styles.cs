/*
 * A Xamarin.Forms resource dictionary of styles, filled from its paired XAML when constructed.
 */
namespace AlleLin.Views.Contattaci
{
    [Xamarin.Forms.Internals.PreserveAttribute(AllMembers = true)]
    public partial class Styles : Xamarin.Forms.ResourceDictionary
    {
        
        public Styles()
        {
            // Loads the paired XAML entries; without this call the dictionary stays empty.
            this.InitializeComponent();
        }
    }
}
