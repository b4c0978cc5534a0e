/*
 * Two static calls share one pattern: they start from a Response with stato "500" and return "503"
 * with a connection message when ControlloConnessione reports no connection. Each reads a value
 * from SecureStorage and sends an ExpandoObject body through Rest<dynamic,
 * string>.ConnessionePost, returning that call's Response unchanged. A blank stored value yields
 * the ErroreLetturaUrl message instead of a request.
 */
using AlleLin.Models;
using AlleLin.Models.Utenze;
using System;
using System.Text.Json;
using System.Threading.Tasks;
using Xamarin.Essentials;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.ClasseVocabolario;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        #region Method Login
        public static async Task<Response<string>> Login(string psw)
        {
            Response<string> output;
            // This read happens before the try block, so a SecureStorage failure here reaches the
            // caller instead of becoming a generic error.
            string message = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
            output = new Response<string>
            {
                stato = "500"
            };
            try
            {
                bool connection = await ControlloConnessione().ConfigureAwait(true);
                if (!connection)
                {
                    output.stato = "503";
                    output.errore = Vocabolario.MessaggioConnessione;
                    return output;
                }
                // The value stored under this key is used as the POST target, and message is
                // passed alongside it.
                var mailPaziente = await SecureStorage.GetAsync("eliminaContattoPersonale").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(mailPaziente))
                {
                    dynamic obj = new System.Dynamic.ExpandoObject();
                    // Inside the try block, a null psw throws on Trim and ends in the catch branch
                    // with stato still "500".
                    obj.password = psw.Trim();
                    var rest = new Rest<dynamic, string>();
                    return await rest.ConnessionePost(obj, mailPaziente, message).ConfigureAwait(true);
                }
                else
                {
                    output.errore = Vocabolario.ErroreLetturaUrl;
                    return output;
                }
            }

            catch (Exception ex)
            {
                // Shows the exception text through the static alert helper, then returns the
                // generic error with stato "500".
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorEliminaAccount", true).ConfigureAwait(true);
                output.errore = Vocabolario.messaggioErroreGenerico;
                return output;
            }
        }
        #endregion

        #region Method GetLimitazioni
        public static async Task<Response<string>> GetLimitazioniVastissimo(ResponsePagamenti prestazione, DatiUtenza utente)
        {
            var output = new Response<string>
            {
                stato = "500"
            };
            // Unlike Login, the connection is checked before storage is read, and there is no
            // catch, so exceptions from these awaits reach the caller.
            bool connection = await ControlloConnessione().ConfigureAwait(true);
            if (!connection)
            {
                output.stato = "503";
                output.errore = Vocabolario.MessaggioConnessione;
                return output;
            }
            string message = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
            if (!string.IsNullOrWhiteSpace(message) && prestazione != null)
            {
                dynamic dynamicObject = new System.Dynamic.ExpandoObject();
                var rest = new Rest<dynamic, string>();
                // The stored value serves as the URL, and the body is an empty ExpandoObject.
                return await rest.ConnessionePost(dynamicObject, message, reg: true).ConfigureAwait(true);
            }
            else
            {
                // Both a blank URL and a null prestazione end here with the same error.
                output.stato = "500";
                output.errore = Vocabolario.ErroreLetturaUrl;
                return output;
            }
        }
        #endregion
    }
}
