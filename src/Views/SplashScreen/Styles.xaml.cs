/*
 * Resource dictionary whose entries come from its compiled XAML, with all members kept from linker
 * removal.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;


namespace AlleLin.Views.SplashScreen
{
    [XamlCompilation(XamlCompilationOptions.Compile),Preserve(AllMembers =true)]
    public partial class Styles : ResourceDictionary
    {
        #region Constructor
        public Styles()
        {
            // Fills this dictionary with the resources declared in its XAML.
            InitializeComponent();
        }
        #endregion
    }
}
