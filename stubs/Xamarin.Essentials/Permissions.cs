// Stands in for Xamarin.Essentials.Permissions: like an Android phone, a permission not yet
// granted reads Denied; RequestAsync asks the person once ("Allow AlleLin to ...?" Allow/Deny,
// through Xamarin.Forms DisplayAlert on the main thread) and remembers the answer in
// permissions.json next to the secure storage (or in memory for tests).
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public enum PermissionStatus { Unknown, Denied, Granted }

    public static class Permissions
    {
        public abstract class BasePermission { internal abstract string Question { get; } }
        public class CalendarRead : BasePermission { internal override string Question => "read your calendar"; }
        public class CalendarWrite : BasePermission { internal override string Question => "add events to your calendar"; }
        public class StorageWrite : BasePermission { internal override string Question => "save files on this phone"; }

        const string File = "permissions.json";

        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission, new() =>
            Task.FromResult(StandInStorage.Use(File, v => v.TryGetValue(typeof(T).Name, out var s) && s == "Granted") ? PermissionStatus.Granted : PermissionStatus.Denied);

        public static async Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new()
        {
            var name = typeof(T).Name;
            var known = StandInStorage.Use(File, v => v.TryGetValue(name, out var s) ? s : null);
            if (known != null) return known == "Granted" ? PermissionStatus.Granted : PermissionStatus.Denied;
            var allow = await Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert(
                $"Allow {AppInfo.Name} to {new T().Question}?", null, "Allow", "Deny"));
            var status = allow ? PermissionStatus.Granted : PermissionStatus.Denied;
            StandInStorage.Use(File, v => v[name] = status.ToString(), true);
            return status;
        }
    }
}
