/*
 * Builds a payment-initialization request from a user's data and a booked appointment, posts it to
 * the payment URL kept in secure storage, and returns the server's reply as Response<string>. No
 * connection, a missing stored setting or an exception each yield an error Response with a
 * vocabulary message instead.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.Models.ResponseConnessioni.PridaNex;
using AlleLin.Models.Utenze;
using Refit;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using System.Dynamic;
using System.Net.Http;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        /// <summary>
        /// metodo Aggiornato con post - 24/01/2023
        /// </summary>
        public static async Task<Response<string>> InizializzaPagamentoOrdinaRisposta(DatiUtenza utente, ResponseAppuntamentiPridaNex prestazione)
        {
            // The default "500" status stays for the missing-setting and exception paths; only the
            // connectivity check replaces it, with "503".
            Response<string> risultato = new Response<string>
            {
                stato = "500"
            };

            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    risultato.stato = "503";
                    risultato.errore = Vocabolario.MessaggioConnessione;
                    return risultato;
                }

                string url = await SecureStorage.GetAsync("urlPagamento").ConfigureAwait(true);
                string strutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                // The URL is checked before the preferred structure, so if both are missing the
                // caller gets ErroreLetturaUrl.
                if (!string.IsNullOrWhiteSpace(url))
                {
                    if (!string.IsNullOrWhiteSpace(strutturaPreferita))
                    {
                        dynamic request = new ExpandoObject();
                        request.nome = utente.nome;
                        request.cognome = utente.cognome;
                        request.codiceFiscale = utente.codiceFiscale;
                        request.email = utente.email;
                        request.prezzo = prestazione.prezzo;
                        request.nre = prestazione.nre;
                        // Only the first appointment is sent; an empty appuntamenti list throws
                        // here and ends in the catch with the generic error.
                        request.idAccettazione = prestazione.appuntamenti[0].idAccettazione;
                        request.idStruttura = prestazione.appuntamenti[0].idStruttura;
                        request.progressivoImpegnativa = prestazione.appuntamenti[0].progressivoImpegnativa;

                        Rest<dynamic, string> dynamicRest = new Rest<dynamic, string>();
                        // The preferred structure read from storage is passed along with the
                        // request and URL.
                        dynamic response = await dynamicRest.ConnessionePost(request, url, strutturaPreferita).ConfigureAwait(true);

                        // If the dynamic result is not a Response<string>, this cast throws and
                        // the catch handles it.
                        Response<string> finalRes = (Response<string>)response;
                        return finalRes;
                    }
                    risultato.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                    return risultato;
                }
                risultato.errore = Vocabolario.ErroreLetturaUrl;
                return risultato;
            }
            catch (Exception ex)
            {
                // The exception message is shown to the user before the generic error is returned.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorInizializzaPagamento", true).ConfigureAwait(true);
                risultato.errore = Vocabolario.messaggioErroreGenerico;
                return risultato;
            }
        }
    }
}
