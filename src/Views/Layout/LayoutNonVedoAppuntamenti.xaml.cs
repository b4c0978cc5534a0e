using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Layout
{
    /// <summary>
    /// Hint for how solve missing appointment
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LayoutNonVedoAppuntamenti : Xamarin.Forms.StackLayout
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LayoutNonVedoAppuntamenti()
        {
            // Builds the horizontal row holding the missing-appointment hint, kept at the end of
            // its parent.
            InitializeComponent();
        }
    }
}
