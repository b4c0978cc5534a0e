/*
 * Sends credentials to a server URL read from secure storage under "verificaPinPassword": one
 * method posts an email and PIN code, the other an old and new PIN. Each checks connectivity,
 * builds a dynamic JSON body, posts it through Rest and returns what that POST returns. On an
 * exception each shows an alert and returns a generic error response.
 */
using System;
using System.Dynamic;
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using Xamarin.Essentials;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        public static async Task<Response<string>> ConnessioneEMail(string email, string pinCode)
        {
            // The "500" default covers the missing-URL and catch paths without setting the status
            // again.
            var risposta = new Response<string> { stato = "500" };

            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    // "503" separates a missing connection from the 500 default.
                    risposta.stato = "503";
                    risposta.errore = Vocabolario.MessaggioConnessione;
                    return risposta;
                }

                var urlVerificaPin = await SecureStorage.GetAsync("verificaPinPassword").ConfigureAwait(true);

                if (string.IsNullOrWhiteSpace(urlVerificaPin))
                {
                    risposta.errore = Vocabolario.ErroreLetturaUrl;
                    return risposta;
                }

                dynamic jsonMaschera = new ExpandoObject();

                // A null email or PIN throws here, and the catch branch handles it.
                jsonMaschera.email = email.Trim();
                jsonMaschera.pinCode = pinCode.Trim();

                var rest = new Rest<object, string>();

                var risultato = await rest.ConnessionePost(jsonMaschera, urlVerificaPin).ConfigureAwait(true);
                
                return risultato;
            }
            catch (Exception ex)
            {
                // The alert is awaited before the error response is returned.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "VerificaPinPassword", true).ConfigureAwait(true);

                risposta.errore = Vocabolario.messaggioErroreGenerico;
                return risposta;
            }
        }

        public static async Task<Response<string>> ConnessioneCambioPassword(string oldPsw, string newPassword)
        {
            // This check runs outside the try, so an exception from it reaches the caller with no
            // alert.
            if (!await ControlloConnessione().ConfigureAwait(false))
                return new Response<string> { stato = StatoHandler.ConnessioneServer, errore = Vocabolario.MessaggioConnessione };

            try
            {
                // Same storage key as ConnessioneEMail, so both requests go to the same URL.
                var urlVerificaPin = await SecureStorage.GetAsync("verificaPinPassword").ConfigureAwait(false);

                // Unlike ConnessioneEMail, these error responses set no stato and keep Response's
                // default.
                if (string.IsNullOrWhiteSpace(urlVerificaPin))
                    return new Response<string> { errore = Vocabolario.ErroreLetturaUrl };

                dynamic jsonMaschera = new ExpandoObject();

                // The password arguments are sent under the field names oldPin and newPin.
                jsonMaschera.oldPin = oldPsw.Trim();
                jsonMaschera.newPin = newPassword.Trim();

                var rest = new Rest<object,string>();

                var risultato = await rest.ConnessionePost(jsonMaschera,urlVerificaPin).ConfigureAwait(true);

                return risultato;
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message,"CAMBIOPASSWORDCV").ConfigureAwait(false);

                return new Response<string> { errore = Vocabolario.messaggioErroreGenerico };
            }

        }
    }
}
