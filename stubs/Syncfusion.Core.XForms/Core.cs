// Stands in for Syncfusion.Core.XForms (NuGet Syncfusion.Xamarin.Core), OnPlatformOrientationThickness:
// a XAML value that gives the Thickness for the device kind (and, on a tablet, the orientation).
using Xamarin.Forms;

namespace Syncfusion.XForms.Core
{
    public class OnPlatformOrientationThickness
    {
        public Thickness Phone { get; set; }
        public Thickness TabletPortrait { get; set; }
        public Thickness TabletLandscape { get; set; }
        public Thickness Desktop { get; set; }

        public static implicit operator Thickness(OnPlatformOrientationThickness t)
        {
            var page = Application.Current?.MainPage;
            switch (Device.Idiom)
            {
                case TargetIdiom.Desktop: return t.Desktop;
                case TargetIdiom.Tablet: return page != null && page.Width > page.Height ? t.TabletLandscape : t.TabletPortrait;
                default: return t.Phone;
            }
        }
    }
}
