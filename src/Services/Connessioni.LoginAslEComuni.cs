/*
 * Two static async calls in the partial Connessioni class: one posts trimmed credentials for a
 * remote login, the other fetches municipalities for a province code. Both check connectivity
 * first, then read the "loginRemota" token and the "strutturaPreferita" code from SecureStorage
 * and pass them to the generic Rest helper. Results come back in a Response whose string status is
 * "503" when offline and otherwise the helper's, with error texts from Vocabolario.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni;
using Newtonsoft.Json;
using Plugin.StoreReview;
using Refit;
using Xamarin.Essentials;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        public static async Task<Response<string>> LoginAsl(string username, string password)
        {
            Response<string> response = new Response<string>();
            // "500" is the default; it stays when the token is missing or an exception is caught,
            // and only errore changes.
            response.stato = "500";

            try
            {
                if (await ControlloConnessione() == false)
                {
                    response.stato = "503";
                    response.errore = Vocabolario.MessaggioConnessione;
                    return response;
                }

                var tokenLoginDroneAl = await SecureStorage.GetAsync("loginRemota");

                // A null, empty or whitespace-only token skips the request and reports
                // ErroreLetturaUrl with status "500".
                if (!string.IsNullOrWhiteSpace(tokenLoginDroneAl))
                {
                    var rest = new Rest<dynamic, string>();
                    dynamic body = new ExpandoObject();

                    // Trim on a null username or password throws a NullReferenceException, which
                    // the catch below turns into the generic error.
                    body.username = username.Trim();

                    body.password = password.Trim();

                    var codiceStrutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita");

                    // The helper's Response is returned as is, so its status and error replace the
                    // defaults set above.
                    return await rest.ConnessionePost(body, tokenLoginDroneAl, codiceStrutturaPreferita).ConfigureAwait(true);
                }
                else
                {
                    response.errore = Vocabolario.ErroreLetturaUrl;
                }
            }
            catch(Exception ex)
            {
                // The tag string tells which call raised the alert; the error text is set after
                // the alert is awaited.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorLoginAsl-loginRemota", true).ConfigureAwait(true);
                response.errore = Vocabolario.messaggioErroreGenerico;
            }
           

            return response;
        }

        public static async Task<Response<List<ResponseComuni>>> getComuni(string istatProvincia)
        {
            Response<List<ResponseComuni>> response = new Response<List<ResponseComuni>>();
            response.stato = "500";

            try
            {
                if (await ControlloConnessione() == false)
                {
                    response.stato = "503";
                    response.errore = Vocabolario.MessaggioConnessione;
                    return response;
                }

                var tokenLoginDroneAl = await SecureStorage.GetAsync("loginRemota");

                if (!string.IsNullOrWhiteSpace(tokenLoginDroneAl))
                {
                    var rest = new Rest<dynamic, string>();
                    dynamic body = new ExpandoObject();

                    var codiceStrutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita");

                    // The lambda replaces response, and that assignment finishes before this await
                    // returns, so the final return yields the helper's result; the body stays
                    // empty.
                    await Task.Run(async () => { response = await rest.ConnessioneGetComuni(body, true, tokenLoginDroneAl, codiceStrutturaPreferita, false, istatProvincia); }).ConfigureAwait(true);
                }
                else
                {
                    response.errore = Vocabolario.ErroreLetturaUrl;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorLoginAsl-loginGetComuni", true).ConfigureAwait(true);
                response.errore = Vocabolario.messaggioErroreGenerico;
            }

            return response;
        }

    }
}
