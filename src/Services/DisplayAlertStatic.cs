/*
 * Shows modal alert dialogs on the app's current main page, always by posting the work to the UI
 * thread with Device.BeginInvokeOnMainThread. Plain messages and yes/no questions share the static
 * message field, which holds the last non-blank text given. Plain alerts return as soon as the
 * dialog is queued, while questions wait for the user's choice through a TaskCompletionSource.
 * Exception notices depend on the AppResources.Sviluppo resource and on the soloSviluppo flag.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.StringResources;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlleLin.Services
{
    static class DisplayAlertStatic
    {
        /// <summary>
        /// Shared by DisplayAllertMessage and TaskQuestion: a null or blank messaggio keeps the
        /// previous text, so such a call repeats the last message shown, or this default if none
        /// has been set.
        /// </summary>
        private static string message { get; set; } = "Errore Generico, riprovare";

        #region DISPLAY ALERT
        /// <summary>
        /// Completes once the dialog is queued, not when the user dismisses it; Attenzione true
        /// uses the warning header and false the success header.
        /// </summary>
        public static async Task DisplayAllertMessage(string messaggio, bool Attenzione = true)
        {
            if (!string.IsNullOrWhiteSpace(messaggio))
            {
                message = messaggio;
            }
            Device.BeginInvokeOnMainThread(async () =>
            {

                if (Attenzione)
                {
                    await Application.Current.MainPage.DisplayAlert(Vocabolario.headerAllert, message, "ok").ConfigureAwait(true);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(Vocabolario.headerSuccesso, message, "ok").ConfigureAwait(true);
                }
            });
        }

        /// <summary>
        /// Shows fixed text for functions blocked in the beta build and, like DisplayAllertMessage,
        /// returns before the dialog is closed.
        /// </summary>
        public static async Task DisplayAllertMessagebloccoFunzioniBeta()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.DisplayAlert(Vocabolario.headerAllert, "La funzione non può essere utilizzata nella versione di beta dell'app", "ok").ConfigureAwait(true);
            });
        }

        public static async Task<bool> DisplayAllertMessageQuestion(string messaggio, bool Attenzione = true)
        {
            bool response = false;
            // TaskQuestion runs inside a thread-pool task and its result is copied out; the value
            // is true when the user taps "si" and false for "no".
            await Task.Run(async () => { 
                response = await TaskQuestion(messaggio, Attenzione).ConfigureAwait(true);
            }).ConfigureAwait(true);
            return response;
        }
               
        public static Task<bool> TaskQuestion(string messaggio, bool Attenzione = true)
        {
            // The completion source links the main-thread callback to the returned task, which
            // finishes only after the user answers.
            var tcs = new TaskCompletionSource<bool>();
            bool v_response = false;

            if (!string.IsNullOrWhiteSpace(messaggio))
            {
                message = messaggio;
            }

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (Attenzione)
                {
                    bool response = await Application.Current.MainPage.DisplayAlert(Vocabolario.headerAllert, message, "si", "no").ConfigureAwait(true);
                    v_response = response;
                }
                else
                {
                    bool response = await Application.Current.MainPage.DisplayAlert(Vocabolario.headerSuccesso, message, "si", "no").ConfigureAwait(true);
                    v_response = response;
                }
                // Completing the source here, after the dialog closes, is what releases anyone
                // awaiting the returned task.
                tcs.SetResult(v_response);
            });
            return tcs.Task;
        }
               
        public static async Task DisplayAllertCatch(string messaggio, string provenienza, bool soloSviluppo = true)
        {
            // The resource is compared to the exact string "true". For example, Sviluppo "true"
            // with the default soloSviluppo shows only the SVILUPPO dialog with provenienza and
            // messaggio, while Sviluppo "false" with the default shows nothing.
            if (AppResources.Sviluppo == "true")
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert("SVILUPPO", provenienza +" "+ messaggio, "ok").ConfigureAwait(true);
                });
            
            }
            // This is posted separately from the development dialog, so with Sviluppo "true" and
            // soloSviluppo false both dialogs are queued, the development one first.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (!soloSviluppo)
                {
                    await Application.Current.MainPage.DisplayAlert(Vocabolario.headerAllert, Vocabolario.messaggioErroreGenerico, "ok").ConfigureAwait(true);
                }
            });
        }
        #endregion
    }
}
