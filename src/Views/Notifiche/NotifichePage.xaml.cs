/*
 * Declares a content page whose whole layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Notifiche
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotifichePage : ContentPage
    {
        public NotifichePage()
        {
            // Builds the controls declared in XAML, so they exist only after this call.
            InitializeComponent();
        }
    }
}
