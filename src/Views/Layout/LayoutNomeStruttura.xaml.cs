using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Layout
{
    /// <summary>
    /// Layout label for show structure name
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LayoutNomeStruttura : Xamarin.Forms.StackLayout
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LayoutNomeStruttura()
        {
            // Builds the child LabelStruttura, whose constructor reads the preferred facility name
            // once at creation.
            InitializeComponent();
        }
    }
}
