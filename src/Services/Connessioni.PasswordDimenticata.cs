/*
 * Sends a password-recovery request for an email address and reports each failure through a
 * Response whose stato holds a status code string. It checks connectivity, reads a value stored in
 * SecureStorage and posts the trimmed email with it, returning the HTTP layer's response as is.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        public static async Task<Response<string>> RecuperaPasswordDimenticata(string email)
        {
            // Starting at "500" means the missing-value and exception paths only need to set
            // errore.
            var risposta = new Response<string> { stato = "500" };

            try
            {
                if (!await Connessioni.ControlloConnessione().ConfigureAwait(true))
                {
                    risposta.stato = "503";
                    risposta.errore = Vocabolario.MessaggioConnessione;
                    return risposta;
                }

                string? tokenDevice = await SecureStorage.GetAsync("passwordSmarrita").ConfigureAwait(true);

                // A null, empty or whitespace stored value skips the request entirely.
                if (!string.IsNullOrWhiteSpace(tokenDevice))
                {
                    dynamic parametri = new System.Dynamic.ExpandoObject();
                    // Trim throws on a null email, which the catch below turns into the generic
                    // error.
                    parametri.email = email.Trim();

                    var restInfo = new Rest<dynamic, string>();
                    var rispostaHttp = await restInfo.ConnessionePost(parametri, tokenDevice).ConfigureAwait(true);

                    return rispostaHttp;
                }
                else
                {
                    risposta.errore = Vocabolario.ErroreLetturaUrl;
                    return risposta;

                }
            }
            catch(Exception e)
            {
                // After the alert, control falls through to the generic "500" error below.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorRecuperoPassword", true).ConfigureAwait(true);
            }

            risposta.errore = Vocabolario.messaggioErroreGenerico;
            return risposta;
        }

    }
}
