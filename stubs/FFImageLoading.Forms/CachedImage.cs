// Stands in for FFImageLoading.Forms.CachedImage and FFImageLoading.Cache.CacheType: a plain
// Xamarin.Forms Image (Source works as usual) carrying the caching settings the app sets.
using Xamarin.Forms;

namespace FFImageLoading.Cache
{
    public enum CacheType { All }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public FFImageLoading.Cache.CacheType? CacheType { get; set; }
        public bool DownsampleToViewSize { get; set; }
        public ImageSource ErrorPlaceholder { get; set; }
    }
}
