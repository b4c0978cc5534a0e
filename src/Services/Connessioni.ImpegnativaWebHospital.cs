/*
 * Looks up a prescription by its code on a remote service. It first checks the connection, then
 * reads the endpoint URL and the preferred-structure value from secure storage, builds a dynamic
 * JSON body and posts it through Rest. The status starts as "500" and is replaced only by the POST
 * result, set to "503" when there is no connection, or kept when the URL is missing or an
 * exception occurs.
 */
#region Header
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.Prenotazione.WebHospital;
using AlleLin.Models.Utenze;
using System;
using System.Dynamic;
using System.Threading.Tasks;
using Xamarin.Essentials;

#endregion

namespace AlleLin.Services
{
    /// <summary>
    /// Classe che serve a gestire tutte le chiamate all'estero del progetto
    /// </summary>
    public static partial class Connessioni
    {
        #region Impegnative Asl
        /// <summary>
        /// Metodo in cui si recuperano le impegnative dei cittadini da asl
        /// </summary>
        /// <param name="primoCodice">primo blocco dell'impegnativa</param>
        /// <param name="secondoCodice">secondo blocco dell'impegnativa</param>
        /// <param name="Assistito">utenza che richiede le impegnative</param>
        /// <returns>dati in risposta al metodo</returns>
        public async static Task<Response<ImpegnativaWebHospital>> ImpegnativaWebHospital(string primoCodice, string secondoCodice, DatiUtenza Assistito)
        {
            Response<ImpegnativaWebHospital> risposta = new Response<ImpegnativaWebHospital>();
            // Default status, kept when the URL is blank or when an exception is caught.
            risposta.stato = "500";
            try
            {
                bool logged = await ControlloConnessione().ConfigureAwait(true);
                if (logged)
                {
                    var url = await SecureStorage.GetAsync("Ricetta").ConfigureAwait(true);
                    if (!string.IsNullOrWhiteSpace(url))
                    {
                        dynamic json_sender = new ExpandoObject();
                        // A null primoCodice throws here and ends in the catch branch.
                        json_sender.nre = primoCodice.Trim();
                        if (!string.IsNullOrWhiteSpace(secondoCodice))
                        {
                            // The two blocks are trimmed and joined, e.g. "ABC " and " 123" give
                            // "ABC123" with sar false; without a second block sar is true.
                            json_sender.nre += secondoCodice.Trim();
                            json_sender.sar = false;
                        }
                        else
                            json_sender.sar = true;

                        json_sender.assistito = (Utenza)Assistito;

                        var ws = new Rest<object, ImpegnativaWebHospital>();
                        var strutturaPreferitaConECertificataSessione = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                        // The whole response, including stato, is replaced by what ConnessionePost
                        // returns.
                        risposta = await ws.ConnessionePost(json_sender, url, strutturaPreferitaConECertificataSessione).ConfigureAwait(true);
                    }
                    else
                    {
                        // Status stays "500" here.
                        risposta.errore = Vocabolario.ErroreLetturaUrl;
                        risposta.data = null;
                    }
                }
                else {
                    // No connection: "503" tells callers apart from server-side failures.
                    risposta.stato = "503";
                    risposta.errore = Vocabolario.MessaggioConnessione;

                }
            }
            catch (Exception ex)
            {
                // The exception message is shown in an alert; the caller gets only the generic
                // message.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorPresaInCarico - WebHospital", true).ConfigureAwait(true);
                risposta.errore = Vocabolario.messaggioErroreGenerico;
                risposta.data = null;
            }
            return risposta;
        }
        #endregion
    }
}
