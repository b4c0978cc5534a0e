using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Layout
{
    /// <summary>
    /// Global label style for title page for region
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelTitoloPageRegion : Xamarin.Forms.Label
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LabelTitoloPageRegion()
        {
            // Merges Styles.xaml and applies the LabelTitoloPageRegion style by key, so the style
            // resolves when this runs.
            InitializeComponent();
        }
    }
}
