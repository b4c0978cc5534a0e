/*
 * Checks runtime permissions through the Plugin.Permissions CrossPermissions API and requests any
 * that are missing. Permessi handles the camera and then storage and returns nothing, while
 * Permesso handles one permission chosen by the caller and returns its final status. In both, a
 * status other than Granted first queues a rationale query on the main thread and then requests
 * the permission. Exceptions are absorbed instead of reaching the caller.
 */
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlleLin.Services
{
    /// <summary>
    /// class di check per i permessi abilitati della app
    /// </summary>
    public static class Controllo
    {
        /// <summary>
        /// metodo di controllo per i permessi del sistema
        /// </summary>
        /// <returns></returns>
        public static async Task Permessi()
        {
            // Any exception from a check or a request is swallowed, so the permissions stay as
            // they were and the caller gets no signal.
            try
            {
                //fotocamera
                if (await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera).ConfigureAwait(true) != PermissionStatus.Granted)
                {
                    // The rationale query is queued on the main thread and its result is
                    // discarded; since BeginInvokeOnMainThread does not wait, the request below
                    // can start before the query runs.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Camera).ConfigureAwait(true);
                    });
                    await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera).ConfigureAwait(true);
                }

                //archiviazione
                if (await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage).ConfigureAwait(true) != PermissionStatus.Granted)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage).ConfigureAwait(true);
                    });
                    await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage).ConfigureAwait(true);
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        ///metodo di controllo per i permessi del sistema con return
        /// </summary>
        /// <param name="permesso"></param>
        /// <returns></returns>
        public static async Task<PermissionStatus> Permesso(Permission permesso)
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permesso).ConfigureAwait(true);
                if (status != PermissionStatus.Granted)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(permesso).ConfigureAwait(true);
                    });
                    // RequestPermissionsAsync returns a map keyed by permission, and reading the
                    // entry for permesso gives the status after the user answers, for example
                    // Denied on refusal.
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(permesso).ConfigureAwait(true);
                    status = results[permesso];
                }
                return status;
            }
            catch (System.Exception)
            {
                // Exceptions become PermissionStatus.Unknown, so a caller comparing against
                // Granted sees an error the same way as a refusal.
                return PermissionStatus.Unknown;
            }
        }
    }
}
