/*
 * Grid code-behind whose children come from compiled XAML, built when the constructor runs.
 */
using Xamarin.Forms;

using Xamarin.Forms.Xaml;

using Lottie.Forms;

namespace AlleLin.Views.IsBusy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IsBusyStackBackGround : Grid
    {
        public IsBusyStackBackGround()
        {
            InitializeComponent();
        }
    }
}
