using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.LabelErrors
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        /// <summary>
        /// Empty body; the compiled XAML for this dictionary loads without an InitializeComponent
        /// call here.
        /// </summary>
        public Styles()
        {
        }
    }
}
