/*
 * A compiled-XAML Image control whose constructor calls InitializeComponent to load its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Layout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageSinfonia : Image
    {
        public ImageSinfonia()
        {
            InitializeComponent();
        }
    }
}
