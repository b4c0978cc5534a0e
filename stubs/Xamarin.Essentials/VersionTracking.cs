// Stands in for Xamarin.Essentials.VersionTracking: Track() counts this launch and records the
// version in versiontracking.json next to the secure storage (or in memory for tests).
namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        public static bool IsFirstLaunchEver { get; private set; }

        public static string CurrentVersion => AppInfo.VersionString;

        public static void Track() => StandInStorage.Use("versiontracking.json", v =>
        {
            v.TryGetValue("launches", out var n);
            IsFirstLaunchEver = n == null;
            v["launches"] = ((n == null ? 0 : int.Parse(n)) + 1).ToString();
            v.TryGetValue("versions", out var versions);
            if (!("|" + versions + "|").Contains("|" + CurrentVersion + "|"))
                v["versions"] = versions == null ? CurrentVersion : versions + "|" + CurrentVersion;
            return 0;
        }, true);
    }
}
