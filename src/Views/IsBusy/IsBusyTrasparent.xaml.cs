/*
 * Grid code-behind whose content is declared in XAML compiled ahead of time.
 */
using Xamarin.Forms;

using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;
using Lottie.Forms;

namespace AlleLin.Views.IsBusy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IsBusyTrasparent : Grid
    {
        public IsBusyTrasparent()
        {
            // Builds the XAML-declared children; until it returns, the Grid is empty.
            InitializeComponent();
        }
    }
}
