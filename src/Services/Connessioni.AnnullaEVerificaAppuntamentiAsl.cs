/*
 * Cancels or verifies an ASL appointment by POSTing it to a service endpoint. Both methods follow
 * the same path: check connectivity, read the service URL and the preferred structure from
 * SecureStorage, build a dynamic payload from the patient, the transaction id and the appointment
 * list, then send it through Rest. Failures before the request return a Response with stato "500"
 * or "503" and a Vocabolario message. Exceptions are reported through DisplayAlertStatic and end
 * with the generic error.
 */
using System;
using System.Net.Http;
using Refit;
using AlleLin.Models.Utenze;
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using Xamarin.Essentials;
using AlleLin.ViewModels;
using AlleLin.Models.ResponseConnessioni.Asl;
using System.Text.Json;
using System.Threading.Tasks;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        public static async Task<Response<string>> AnnullaAppuntamentoAsl(Utenza utente, ResponseAppuntamentiAsl appuntamento)
        {
            Response<string> risposta = new Response<string>();
            // stato starts at "500" so every early return reports failure; only the offline branch
            // replaces it with "503".
            risposta.stato = "500";
            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    risposta.stato = "503";
                    risposta.errore = Vocabolario.MessaggioConnessione;
                    return risposta;
                }

                // The cancel URL is stored under "annullaImpegnativa". If either value is missing
                // or only whitespace, the method returns the matching error and sends no request.
                string urlServizio = await SecureStorage.GetAsync("annullaImpegnativa").ConfigureAwait(true);
                string strutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(urlServizio))
                {
                    if (!string.IsNullOrWhiteSpace(strutturaPreferita))
                    {
                        // Each ExpandoObject property set here becomes a payload member. The
                        // transaction field is named idTransazione here but transazioniId in the
                        // verify payload, so the two bodies are not interchangeable.
                        dynamic oggettoAnnulla = new System.Dynamic.ExpandoObject();
                        oggettoAnnulla.assistito = utente;
                        oggettoAnnulla.idTransazione = appuntamento.idTransazione;
                        oggettoAnnulla.appuntamenti = appuntamento.appuntamenti;

                        Rest<object, string> connessioneWeb = new Rest<object, string>();
                        // The Rest result is returned as it is, so its stato and errore replace
                        // the local risposta entirely.
                        return await connessioneWeb.ConnessionePost(oggettoAnnulla, urlServizio, strutturaPreferita).ConfigureAwait(true);
                    }
                    else
                    {
                        risposta.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                        return risposta;
                    }
                }
                else
                {
                    risposta.errore = Vocabolario.ErroreLetturaUrl;
                    return risposta;
                }
            }
            catch (Exception e)
            {
                // The exception message and an operation tag go to the alert helper. The caller
                // still gets stato "500" with the generic message.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorAnnullaImpegnativaAsl", true).ConfigureAwait(true);
                risposta.errore = Vocabolario.messaggioErroreGenerico;
                return risposta;
            }
        }

        public static async Task<Response<bool>> VerificaAppuntamentiAsl(Utenza assistito, ResponseAppuntamentiAsl appuntamento)
        {
            Response<bool> risposta = new Response<bool>();
            risposta.stato = "500";
            try
            {
                if (!await ControlloConnessione())
                {
                    risposta.stato = "503";
                    risposta.errore = Vocabolario.MessaggioConnessione;
                    return risposta;
                }

                // The verify URL uses its own key, "Verifica_ASL", while the structure key is
                // shared with the cancel method.
                string urlServizio = await SecureStorage.GetAsync("Verifica_ASL");
                string strutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita");
                if (!string.IsNullOrWhiteSpace(urlServizio))
                {
                    if (!string.IsNullOrWhiteSpace(strutturaPreferita))
                    {
                        dynamic oggettoVerifica = new System.Dynamic.ExpandoObject();
                        oggettoVerifica.assistito = assistito;
                        oggettoVerifica.transazioniId = appuntamento.idTransazione;
                        oggettoVerifica.appuntamenti = appuntamento.appuntamenti;

                        Rest<object, Response<bool>> connessioneWeb = new Rest<object, Response<bool>>();
                        HttpResponseMessage response = await connessioneWeb.ConnessionePost(oggettoVerifica, urlServizio, strutturaPreferita).ConfigureAwait(true);

                        // The response body is read as Response<bool>, so the server's own status,
                        // error and result reach the caller. The local risposta is used only on
                        // the failure paths.
                        return response.Content.ReadAsAsync<Response<bool>>().GetAwaiter().GetResult();
                    }
                    else
                    {
                        risposta.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                        return risposta;
                    }
                }
                else
                {
                    risposta.errore = Vocabolario.ErroreLetturaUrl;
                    return risposta;
                }
            }
            catch (Exception e)
            {
                // Unlike the cancel path, no third argument is passed to the alert helper. The
                // caller still receives stato "500" and the generic error.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorVerificaAppuntamentoAsl");
                risposta.errore = Vocabolario.messaggioErroreGenerico;
                return risposta;
            }
        }
    }
}
