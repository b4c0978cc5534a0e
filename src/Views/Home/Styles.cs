/*
 * Fills this resource dictionary at runtime by parsing the XAML markup tied to the Styles type.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Home
{
    public partial class Styles : ResourceDictionary
    {
        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(Styles));
        }

    }
}
