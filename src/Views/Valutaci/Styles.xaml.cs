/*
 * Resource dictionary whose entries come from its companion XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Valutaci
{
[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : Xamarin.Forms.ResourceDictionary
    {
        public Styles()
        {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
