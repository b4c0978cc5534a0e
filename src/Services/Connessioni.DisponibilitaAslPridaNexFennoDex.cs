/*
 * Static async wrappers for the ASL, PridaNex and FennoDex booking back-end calls, added to the
 * partial Connessioni class. Every method follows one pattern. It prepares a Response with stato
 * "500" and returns it as "503" when ControlloConnessione reports no connection. Otherwise it
 * reads an endpoint URL from SecureStorage under a fixed key and passes that URL, plus the stored
 * "strutturaPreferita" value, to a new Rest instance, returning Rest's response unchanged. A blank
 * URL or any exception returns the prepared error instead. No method here writes the endpoint
 * keys, so they must already be in SecureStorage.
 */
namespace AlleLin.Services
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Dynamic;
    using System.Globalization;
    using System.Threading.Tasks;
    using AlleLin.Models;
    using AlleLin.Models.ClasseVocabolario;
    using AlleLin.Models.Prenotazione.FennoDex;
    using AlleLin.Models.Prenotazione.PridaNex;
    using AlleLin.Models.ResponseConnessioni.Asl;
    using AlleLin.Models.ResponseConnessioni.FennoDex;
    using AlleLin.Models.Utenze;
    using Xamarin.Essentials;

    /// <summary>
    /// Connessioni.
    /// </summary>
    public static partial class Connessioni
    {
        /// <summary>
        /// Ricerca prossima disponibilita per la struttura.
        /// </summary>
        /// <param name="dataRicerca">Data di ricerca.</param>
        /// <returns>Risultato appuntamento.</returns>
        public static async Task<Response<List<ResponseAppuntamentiPrenotazioneAsl>>> RicercaProssimaDisponibilitaStrutturaAsl(string dataRicerca = "")
        {
            // Pre-built failure result with stato "500". Any path that returns it without changing
            // stato (a blank URL or a caught exception) reports that code. The success path
            // ignores this object and returns Rest's own Response.
            Response<List<ResponseAppuntamentiPrenotazioneAsl>> errorConnessione = new Response<List<ResponseAppuntamentiPrenotazioneAsl>>();
            errorConnessione.stato = "500";

            try
            {
                // When ControlloConnessione returns false, the method stops before any storage
                // read and overrides stato with "503" and the connectivity message, so callers can
                // tell an offline device from other failures.
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // SecureStorage.GetAsync yields null for a key that was never stored; the
                // whitespace check below treats null, empty and blank alike as a missing endpoint.
                string url = await SecureStorage.GetAsync("prossimaDisponibilitaAsl").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    // Only one branch of the conditional runs, so the preferred structure is read
                    // once. A blank or whitespace-only dataRicerca, including the default empty
                    // string, selects the two-argument ConnessioneGet. Any other value is passed
                    // as a third argument exactly as given, with no parsing or format check here.
                    return string.IsNullOrWhiteSpace(dataRicerca) ? await new Rest<dynamic, List<ResponseAppuntamentiPrenotazioneAsl>>().ConnessioneGet(url, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true) : await new Rest<dynamic, List<ResponseAppuntamentiPrenotazioneAsl>>().ConnessioneGet(url, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true), dataRicerca).ConfigureAwait(true);
                }
                else
                {
                    // A missing URL keeps stato "500" and sets the URL-read message; data is set
                    // to null so a caller checking it finds no list.
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                // The exception is not rethrown. Its message and a fixed label go to the shared
                // alert helper, which is awaited before the generic error response is returned.
                // ConfigureAwait(true) keeps continuations on the captured context, such as the UI
                // thread, where the alert is raised.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorRicercaProssimaDisponibilitaStruttura - Asl", true).ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Conferma appuntamento.
        /// </summary>
        /// <param name="primaDisp">Prima disponibilità.</param>
        /// <param name="index">Indice della disponibilità.</param>
        /// <returns>Risultato appuntamento.</returns>
        public static async Task<Response<string>> ConfermaAppuntamentoAsl(bool primaDisp = true, int index = 0)
        {
            // Same 500/503 error scheme as the availability search; a successful reply is typed as
            // a plain string.
            Response<string> errorConnessione = new Response<string>();
            errorConnessione.stato = "500";

            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // Uses the stored ASL booking confirmation endpoint key;
                // primaDisp and index are not read here.
                string url = await SecureStorage.GetAsync("ConfermaPrenotazioneAsl").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    // No body or date is sent: the confirmation is a GET carrying only the URL and
                    // the preferred structure.
                    return await new Rest<dynamic, string>().ConnessioneGet(url, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }
            }
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorConfermaAppuntamento - Asl", true).ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Conferma appuntamento dell'PridaNex.
        /// </summary>
        /// <returns>Risultato confermaAppuntamento.</returns>
        public static async Task<Response<string>> ConfermaAppuntamentoPridaNex()
        {
            // Takes no arguments, so the only inputs are the stored endpoint and the stored
            // preferred structure; the method itself selects no particular proposal.
            Response<string> errorConnessione = new Response<string>();
            errorConnessione.stato = "500";

            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // Reads the same "ConfermaPrenotazioneAsl" key and makes the same GET as
                // ConfermaAppuntamentoAsl. The two methods therefore reach the same endpoint with
                // the same arguments.
                string url = await SecureStorage.GetAsync("ConfermaPrenotazioneAsl").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    return await new Rest<dynamic, string>().ConnessioneGet(url, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }
            }
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorConfermaAppuntamento - Asl", true).ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Prossima disponibilità per l'PridaNex.
        /// </summary>
        /// <param name="dataRicerca">Data di ricerca per la prossima disponibilità.</param>
        /// <returns>Prossima disponibilità dell'ASL di Welsano.</returns>
        public static async Task<Response<List<ListaPropostePridaNex>>> ProssimaDisponibilitaPridaNex(string dataRicerca = "")
        {
            Response<List<ListaPropostePridaNex>> errorConnessione = new Response<List<ListaPropostePridaNex>>();
            errorConnessione.stato = "500";

            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // Same stored endpoint as RicercaProssimaDisponibilitaStrutturaAsl, but the reply
                // is read as Welsano proposals, so the two differ only in response type.
                string url = await SecureStorage.GetAsync("prossimaDisponibilitaAsl").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    // As in the ASL search, a whitespace-only dataRicerca selects the call without
                    // a date, and a non-blank value is forwarded as given.
                    return string.IsNullOrWhiteSpace(dataRicerca) ? await new Rest<dynamic, List<ListaPropostePridaNex>>().ConnessioneGet(url, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true) : await new Rest<dynamic, List<ListaPropostePridaNex>>().ConnessioneGet(url, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true), dataRicerca).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "ProssimaDisponibilitaPridaNex - Asl", true).ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Lista delle strutture erogatrici offerte dall'ASl.
        /// </summary>
        /// <returns>Ritorna la lista delle strutture offerte dalla struttura DALRIRIX.</returns>
        public static async Task<Response<List<ResponseStruttureErogatriciAsl>>> ListaStruttureOfferte()
        {
            Response<List<ResponseStruttureErogatriciAsl>> errorConnessione = new Response<List<ResponseStruttureErogatriciAsl>>();
            errorConnessione.stato = "500";

            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                string url = await SecureStorage.GetAsync("listaOfferteStruttureAsl").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    // A GET with only the URL and the preferred structure. The provider list is
                    // whatever Rest returns for ResponseStruttureErogatriciAsl items.
                    return await new Rest<dynamic, List<ResponseStruttureErogatriciAsl>>().ConnessioneGet(url, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "ListaStruttureOfferte - Asl", true).ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Invio richiesta per prenotazione ASL attraverso la presa in carico.
        /// </summary>
        /// <param name="Assistito">Dati dell'assistito.</param>
        /// <param name="primoCodice">Codice di priorità dell'assistito.</param>
        /// <param name="secondoCodice">Campo facoltativo solo nel caso di prestazioni diagnostiche, cambia il messaggio.</param>
        /// <returns>Risultato appuntamento.</returns>
        public static async Task<Response<ImpegnativaPridaNex>> PresaInCaricoPridaNex(DatiUtenza Assistito, string primoCodice, string secondoCodice = "")
        {
            // Same error scheme. On success, the ImpegnativaPridaNex result comes straight from
            // Rest's POST response.
            Response<ImpegnativaPridaNex> errorConnessione = new Response<ImpegnativaPridaNex>();
            errorConnessione.stato = "500";

            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // The endpoint key is the Preferenze constant for the PridaNex flow rather than a
                // string literal like the other methods use.
                string url = await SecureStorage.GetAsync(Preferenze.ACTION_PRESA_IN_CARICO_PRIDANEX).ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    // The member names datiAssistito, primoCodice and secondoCodice are fixed by
                    // this expression. The last two are inferred from the parameter names, so
                    // renaming a parameter renames the member that is sent. secondoCodice is
                    // always included, as an empty string when the caller omits it.
                    return await new Rest<object, ImpegnativaPridaNex>().ConnessionePost(new { datiAssistito = Assistito, primoCodice, secondoCodice }, url, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }
            }
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorPresaInCarico - Asl", true).ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Effettua la chiamata per presa in considerazione per l'ASL di Welsano.
        /// </summary>
        /// <param name="idSubAmbulatorio">Id del subambulatorio.</param>
        /// <returns>Ritorna le informazioni per impostare l'appuntamento.</returns>
        public static async Task<Response<List<ListaPropostePridaNex>>> disponibilitaEffettivaPridaNex(string idSubAmbulatorio = "")
        {
            Response<List<ListaPropostePridaNex>> errorConnessione = new Response<List<ListaPropostePridaNex>>();
            errorConnessione.stato = "500";

            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // Query parameters for ConnessioneGetParams. idSubAmbulatorio is added even when
                // it is the default empty string, so the key is always present in the request.
                Dictionary<string, dynamic> leggerissimoFrontend = new Dictionary<string, dynamic>();
                leggerissimoFrontend.Add("idSubAmbulatorio", idSubAmbulatorio);

                // Reads the same "PrimaDisponibilita" endpoint key as the CyriDex
                // first-availability search, but calls it with GET and query parameters rather
                // than POST.
                string url = await SecureStorage.GetAsync("PrimaDisponibilita").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    // Here the parameter dictionary comes second and the preferred structure is
                    // the last argument. In the plain ConnessioneGet calls, the preferred
                    // structure follows the URL directly.
                    return await new Rest<dynamic, List<ListaPropostePridaNex>>().ConnessioneGetParams(url, leggerissimoFrontend, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }
            }
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorPresaInCarico - Asl", true).ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Presa in carico per le AOP.
        /// </summary>
        /// <param name="Assistito">Dati dell'assistito.</param>
        /// <param name="primoCodice">Codice di priorità dell'assistito.</param>
        /// <param name="secondoCodice">Campo facoltativo solo nel caso di prestazioni diagnostiche, cambia il messaggio.</param>
        /// <returns>Risultato presa in carico.</returns>
        public static async Task<Response<ImpegnativaFennoDex>> PresaInCaricoFennoDex(DatiUtenza Assistito, string primoCodice, string secondoCodice = "")
        {
            Response<ImpegnativaFennoDex> errorConnessione = new Response<ImpegnativaFennoDex>();
            errorConnessione.stato = "500";

            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // The key comes from Preferenze.ACTION_PRESA_IN_CARICO, a separate constant from
                // the PridaNex one, so the two intake calls can be configured with different
                // endpoints.
                string url = await SecureStorage.GetAsync(Preferenze.ACTION_PRESA_IN_CARICO).ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    // Same body shape as the Welsano call, sent to the endpoint stored under
                    // ACTION_PRESA_IN_CARICO.
                    return await new Rest<dynamic, ImpegnativaFennoDex>().ConnessionePost(new { datiAssistito = Assistito, primoCodice, secondoCodice }, url, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorPresaInCarico - WebHospital", true).ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Prossima disponibilità per le AOP.
        /// </summary>
        /// <param name="prestazioni">Prestazioni da passare per ricerca prossima disponibilità.</param>
        /// <returns>Risultato prima disponibilità.</returns>
        public static async Task<Response<List<ResponsePrimaDisponibilitaFennoDex>>> RicercaPimaDisponibilitaFennoDex(List<PrestazioniCyriDex> prestazioni)
        {
            Response<List<ResponsePrimaDisponibilitaFennoDex>> errorConnessione = new Response<List<ResponsePrimaDisponibilitaFennoDex>>();
            errorConnessione.stato = "500";

            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                string url = await SecureStorage.GetAsync("PrimaDisponibilita").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    // Each requested service is reduced to an ExpandoObject holding only
                    // idPrestazione, so no other PrestazioniCyriDex field is sent; order and
                    // duplicates in the input are kept. A null list throws inside the try and ends
                    // in the generic error. An empty list posts an empty request list.
                    List<dynamic> request = new List<dynamic>();
                    foreach (PrestazioniCyriDex item in prestazioni)
                    {
                        dynamic prestazione = new ExpandoObject();
                        prestazione.idPrestazione = item.idPrestazione;
                        request.Add(prestazione);
                    }

                    // The search date is always today on the device clock. It is formatted
                    // dd/MM/yyyy with the invariant culture so the separators stay slashes
                    // whatever the device locale.
                    return await new Rest<List<dynamic>, List<ResponsePrimaDisponibilitaFennoDex>>().ConnessionePost(request, url, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true), DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorConfermaAppuntamento - WebHospital", true).ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Prossima disponibilità per l'AOP di CyriDex.
        /// </summary>
        /// <param name="prestazioni">Prestazioni per la ricerca.</param>
        /// <param name="dataRicerca">Ricerca a da una data specifica.</param>
        /// <returns>Prossima disponibilità per tutte le prestazioni</returns>
        public static async Task<Response<List<ResponsePrimaDisponibilitaFennoDex>>> ProssimaDisponibilitaFennoDex(ObservableCollection<ResponsePrimaDisponibilitaFennoDex> prestazioni, string dataRicerca = "")
        {
            // prestazioni must not be null, and every item needs a dataAppuntamento string
            // readable as an Italian-format date, because the loop parses each one before anything
            // is sent.
            Response<List<ResponsePrimaDisponibilitaFennoDex>> errorConnessione = new Response<List<ResponsePrimaDisponibilitaFennoDex>>();
            errorConnessione.stato = "500";

            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // Uses its own "prossimaDataDisponibile" key rather than the "PrimaDisponibilita"
                // key of RicercaPimaDisponibilitaFennoDex, although both post the same shape of id
                // list.
                string url = await SecureStorage.GetAsync("prossimaDataDisponibile").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    List<dynamic> request = new List<dynamic>();
                    // prossimaData starts at the current time, so it is never earlier than now.
                    // After the loop it holds the latest of now and every parsed dataAppuntamento.
                    var prossimaData = DateTime.Now;
                    foreach (var item in prestazioni)
                    {
                        dynamic prestazione = new ExpandoObject();
                        // The id is taken from idPrestazioneAnagrafica of each previous result but
                        // sent under the idPrestazione name, matching the request built by
                        // RicercaPimaDisponibilitaFennoDex.
                        prestazione.idPrestazione = item.idPrestazioneAnagrafica;
                        request.Add(prestazione);

                        // Parsed with the it-IT culture, so the day comes before the month. Every
                        // item is parsed even when the caller supplied dataRicerca. A null or
                        // unparseable date throws, and the whole call ends in the catch with the
                        // generic error.
                        DateTime data = DateTime.Parse(item.dataAppuntamento, new CultureInfo("it-IT"));

                        if (prossimaData < data)
                        {
                            prossimaData = data;
                        }
                    }

                    // Only a blank dataRicerca is replaced; a caller-supplied string is sent
                    // unchecked. Example: if the latest appointment is three days from now,
                    // prossimaData becomes that day and the search starts four days from now. With
                    // an empty collection, prossimaData stays at now and the search starts
                    // tomorrow. Only the date part is kept by the format.
                    if (string.IsNullOrWhiteSpace(dataRicerca))
                    {
                        dataRicerca = prossimaData.AddDays(1).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                    }

                    // Posts the id list with the derived or supplied date; Rest's response,
                    // success or failure, is returned unchanged to the caller.
                    return await new Rest<dynamic, List<ResponsePrimaDisponibilitaFennoDex>>().ConnessionePost(request, url, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true), dataRicerca).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorProssimaDisponibilita - WebHospital", true).ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }
        }
    }
}
