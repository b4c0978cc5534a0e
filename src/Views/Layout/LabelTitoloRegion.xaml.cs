using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Layout
{
    /// <summary>
    /// Global label style for title page for region
    /// </summary>

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelTitoloRegion : Xamarin.Forms.Label
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LabelTitoloRegion()
        {
            // Merges Styles.xaml and applies LabelTitleStyle by key, so the look follows shared
            // style changes.
            InitializeComponent();
        }
    }
}
