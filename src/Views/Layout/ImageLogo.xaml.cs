/*
 * An Image control built from compiled XAML, which InitializeComponent loads during construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Layout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageLogo : Image
    {
        public ImageLogo()
        {
            InitializeComponent();
        }
    }
}
