// Stand-in for the CUP backend / WsO2 gateway: the app's settings (src/StringResources/AppResources.resx,
// embedded), so host:port, contexts, API version and client credentials have a single source.
using System.Globalization;
using System.Resources;

namespace Backend
{
    public static class Settings
    {
        static readonly ResourceManager rm = new ResourceManager("Backend.AppResources", typeof(Settings).Assembly);

        public static string Get(string name) => rm.GetString(name, CultureInfo.InvariantCulture);

        public static string HostWsO2 => Get("HostWsO2");
        public static string ContestoWsO2 => Get("ContestoWsO2");
        public static string ContestoWsO2_local => Get("ContestoWsO2_local");
        public static string ApiVersion => Get("ApiVersion");
        public static string ImageUrl => Get("imageUrl");
    }
}
