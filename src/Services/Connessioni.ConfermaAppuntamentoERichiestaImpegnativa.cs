/*
 * Both methods post a booking request to an endpoint whose URL is read from secure storage under
 * "ConfermaPrenotazione". Each sends the stored "strutturaPreferita" id with it and returns the
 * Rest helper's response unchanged. They follow the same order: connectivity check, URL lookup,
 * then the post. No connection returns "503", a missing URL returns ErroreLetturaUrl, and any
 * exception is shown to the user before a generic error response is returned.
 */
using AlleLin.Models;
using AlleLin.Models.Prenotazione.PridaNex;
using AlleLin.Models.Utenze;
using Refit;
using System;
using System.Dynamic;
using System.Text.Json;
using System.Threading.Tasks;
using static AlleLin.Models.ClasseVocabolario.Vocabolario;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        /// <summary>
        /// Conferma l'appuntamento scelto
        /// </summary>
        /// <param name="primaDisp">indica se si tratta della prima disponibilità</param>
        /// <param name="index">l'indice della disponibilità scelta</param>
        /// <returns>La risposta elaborata dal sistema</returns>
        public static async Task<Response<string>> ConfermaAppuntamento(bool primaDisp, int index)
        {
            Response<string> Ritorno = new Response<string>();
            // Starting at "500" means the missing-URL and exception paths both report "500" unless
            // the stato is overwritten.
            Ritorno.stato = "500";
            try
            {
                // When the connectivity check fails, the method returns before touching secure
                // storage or the network.
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    Ritorno.stato = "503";
                    Ritorno.errore = MessaggioConnessione;
                    return Ritorno;
                }
                string confermaPrenotazione = await Xamarin.Essentials.SecureStorage.GetAsync("ConfermaPrenotazione").ConfigureAwait(true);
                // A null, empty or whitespace-only stored URL takes the else branch instead of
                // attempting a post.
                if (!string.IsNullOrWhiteSpace(confermaPrenotazione))
                {
                    // The ExpandoObject gives the body exactly two members, primaDisp and index,
                    // and is passed as object to Rest<object, string>.
                    dynamic parametri = new ExpandoObject();

                    parametri.primaDisp = primaDisp;
                    parametri.index = index;
                    Rest<object, string> restObj = new Rest<object, string>();
                    // The stored id goes as the third argument of ConnessionePost, next to the
                    // endpoint URL.
                    string id = await Xamarin.Essentials.SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                    Response<string> conferma = await restObj.ConnessionePost(parametri, confermaPrenotazione, id).ConfigureAwait(true);
                    // On success the helper's own response is returned, with its stato and errore,
                    // so Ritorno is used only on failure paths.
                    return conferma;
                }
                else
                {
                    Ritorno.errore = ErroreLetturaUrl;
                    Ritorno.data = null;
                    return Ritorno;
                }
            }
            catch (Exception ex)
            {
                // The message is shown through DisplayAllertCatch before returning; stato stays
                // "500" because Ritorno was created before the try.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorConfermaAppuntamento - Asl", true).ConfigureAwait(true);
                Ritorno.errore = AlleLin.Models.ClasseVocabolario.Vocabolario.messaggioErroreGenerico;
                Ritorno.data = null;
                return Ritorno;
            }
        }

        /// <summary>
        /// Consente l'effettuazione dell'impegnativa welsano
        /// </summary>
        /// <param name="primoCodice">il primo codice dell'impegnativa</param>
        /// <param name="secondoCodice">il secondo codice dell'impegnativa</param>
        /// <param name="Assistito">L'assistito attivo</param>
        /// <returns>La risposta elaborata dal sistema</returns>
        public static async Task<Response<ImpegnativaPridaNex>> EseguiRichiestaImpegnativa (string primoCodice, string secondoCodice, DatiUtenza Assistito)
        {
            try
            {
                // Ritorno is declared inside the try here, so the catch block cannot reach it and
                // builds its own.
                Response<ImpegnativaPridaNex> Ritorno = new Response<ImpegnativaPridaNex>();
                Ritorno.stato = "500";

                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    Ritorno.stato = "503";
                    Ritorno.errore = MessaggioConnessione;
                    return Ritorno;
                }
                string confermaPrenotazione = await Xamarin.Essentials.SecureStorage.GetAsync("ConfermaPrenotazione").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(confermaPrenotazione))
                {
                    Rest<object, ImpegnativaPridaNex> restObj = new Rest<object, ImpegnativaPridaNex>();
                    string id = await Xamarin.Essentials.SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                    // postImpegnativaPridaNex builds the request body from both codes and the
                    // active patient.
                    var impegnativa = await restObj.ConnessionePost(postImpegnativaPridaNex(primoCodice, secondoCodice, Assistito), confermaPrenotazione, id).ConfigureAwait(true);
                    return impegnativa;
                }
                else
                {
                    Ritorno.errore = ErroreLetturaUrl;
                    Ritorno.data = null;
                    return Ritorno;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorConfermaAppuntamento - Asl").ConfigureAwait(true);
                // This fresh response gets no stato here, unlike ConfermaAppuntamento's catch
                // path, which keeps "500".
                Response<ImpegnativaPridaNex> Ritorno = new Response<ImpegnativaPridaNex>();
                Ritorno.errore = AlleLin.Models.ClasseVocabolario.Vocabolario.messaggioErroreGenerico;
                Ritorno.data = null;
                return Ritorno;
            }
        }
    }
}
