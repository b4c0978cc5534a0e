/*
 * Code-behind for a resource dictionary whose entries are defined in its paired, build-compiled
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Appuntamenti.PridaNex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Populates the dictionary from the XAML; without this call it stays empty.
            InitializeComponent();
        }
    }
}
