// Stands in for Plugin.Permissions (CrossPermissions, Abstractions.Permission/PermissionStatus):
// like an Android phone, a permission not yet granted reads Denied; RequestPermissionsAsync asks
// the person once per permission ("Allow AlleLin to ...?" Allow/Deny, through Xamarin.Forms
// DisplayAlert on the main thread) and remembers the answer until the app process ends.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Camera, Storage }

    public enum PermissionStatus { Unknown, Denied, Granted }
}

namespace Plugin.Permissions
{
    public class CrossPermissions
    {
        public static CrossPermissions Current { get; } = new CrossPermissions();

        readonly Dictionary<Permission, PermissionStatus> answers = new Dictionary<Permission, PermissionStatus>();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) =>
            Task.FromResult(answers.TryGetValue(permission, out var s) ? s : PermissionStatus.Denied);

        // Android shows its explanation only after the person has said no once.
        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) =>
            Task.FromResult(answers.TryGetValue(permission, out var s) && s == PermissionStatus.Denied);

        public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var p in permissions)
            {
                if (!answers.ContainsKey(p))
                {
                    var what = p == Permission.Camera ? "take pictures and record video" : "access photos, media and files on this phone";
                    var app = Application.Current.GetType().Assembly.GetName().Name;
                    answers[p] = await Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert($"Allow {app} to {what}?", null, "Allow", "Deny"))
                        ? PermissionStatus.Granted : PermissionStatus.Denied;
                }
                results[p] = answers[p];
            }
            return results;
        }
    }
}
