/*
 * Code-behind for an image button whose look comes from compiled XAML; construction only loads
 * that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Layout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageTutorialFloat : ImageButton
    {
        public ImageTutorialFloat()
        {
            InitializeComponent();
        }
    }
}
