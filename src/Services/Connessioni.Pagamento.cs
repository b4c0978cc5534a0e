/*
 * Sends a payment request for a booked service and returns either the server's reply or a locally
 * built error response. The method checks connectivity, then reads the payment address and the
 * preferred facility from SecureStorage. From the payment record and the user it builds a dynamic
 * payload and posts it through the generic Rest helper. Any failure path returns the render
 * object, whose stato and errore describe what went wrong.
 */
using System;
using System.Dynamic;
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.Utenze;
using AlleLin.Models.ClasseVocabolario;
using System.Net.Http;
using System.Net.Http.Headers;
using Refit;
using Xamarin.Essentials;
using Xamarin.Forms;
using AlleLin.Models.ResponseConnessioni;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {

        #region variabili
        #endregion

        #region funzioni
        
        /// <summary>
        /// Funzione che invia la richiesta di pagamento della prestazione
        /// </summary>
        /// <param name="prestazione"></param>
        /// <param name="utente"></param>
        /// <returns></returns>
        public static async Task<Response<string>> ConnessionePagamento(Models.ResponseConnessioni.WebHospital.ResponsePagamenti prestazione, DatiUtenza utente)
        {
            // Defaults to "500", so every path that does not return the server reply reports
            // failure unless a branch overrides it.
            Response<string> render = new Response<string>();
            render.stato = "500";
            try
            {
                if (await ControlloConnessione().ConfigureAwait(true))  //controllo sulla connessione
                {
                    string url = await SecureStorage.GetAsync("urlPagamento").ConfigureAwait(true);    //acquisisco l'url
                    var indirizzo = url;
                    string struttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                    // Both stored values must be non-blank; otherwise only errore is set and stato
                    // stays "500".
                    if (!String.IsNullOrWhiteSpace(indirizzo))
                    {
                        if (!String.IsNullOrWhiteSpace(struttura))
                        {
                            dynamic pagamento = new System.Dynamic.ExpandoObject();
                            pagamento.nre = prestazione.nre;
                            pagamento.idTransazione = prestazione.idTransazione;
                            pagamento.importo = prestazione.importo;
                            pagamento.assistito = utente;
                            pagamento.idTransazione = prestazione.idTransazione;
                            // Uses only the first appointment; if appuntamenti is empty or null,
                            // the access throws and the catch below turns it into the generic
                            // error.
                            pagamento.idPrenotazione = prestazione.appuntamenti[0].idPrenotazione;
                            pagamento.tipoPrenotazione = prestazione.tipoPrenotazione;

                            Rest<object, string> rest = new Rest<object, string>();
                            // The post result is returned unchanged, so its stato and errore come
                            // from the Rest helper rather than from render.
                            var res = await rest.ConnessionePost(pagamento, indirizzo, struttura).ConfigureAwait(true); //invio del pagamento

                            return res;
                        }
                        else
                        {
                            render.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                        }
                    }
                    else
                    {
                        render.errore = Vocabolario.ErroreLetturaUrl;
                    }
                }
                else
                {
                    // "503" separates the offline case from the other failures, which keep "500".
                    render.stato = "503";
                    render.errore = Vocabolario.MessaggioConnessione;

                }
            }
            catch (Exception e)
            {
                // The exception message is shown through the alert helper first, while the caller
                // receives only the generic vocabulary message.
                await DisplayAlertStatic.DisplayAllertCatch($"{e.Message}", "errorInizializzaPagamento", true).ConfigureAwait(true);
                render.errore = Vocabolario.messaggioErroreGenerico;

            }
            return render;
        }

        #endregion
    }
}
