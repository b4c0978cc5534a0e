// Stands in for Syncfusion.SfMaps.XForms (NuGet Syncfusion.Xamarin.SfMaps): the marker base class
// of the app's LocationMarker; the app shows no map.
namespace Syncfusion.SfMaps.XForms
{
    public class MapMarker { }
}
