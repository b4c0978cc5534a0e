using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Layout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageObdania : Image
    {
        public ImageObdania()
        {
            // InitializeComponent merges Styles.xaml, so the DynamicResource key ImageObdaniaStyle
            // resolves and applies afterwards.
            InitializeComponent();
        }
    }
}
