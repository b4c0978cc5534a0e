/*
 * Wraps the backend calls for paying GPI appointments and for ALPI bookings: listing doctors,
 * their services and free dates, and confirming or cancelling a booking. Every method follows the
 * same path. It prepares a failure Response with stato "500" and checks connectivity. It then
 * reads the endpoint URL and the preferred-structure value from SecureStorage under fixed keys and
 * hands both to a new Rest helper for a GET or POST, returning that Response unchanged. Exceptions
 * raised inside the try blocks are caught, shown through DisplayAlertStatic and turned into a
 * failure Response, so the stored keys must already be written for any call to reach the network.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.ResponseConnessioni.GPI;
using AlleLin.Models.Utenze;
using AlleLin.Models.StruttureResources;

using Newtonsoft.Json;

using Xamarin.Essentials;

using Ical.Net;
using Syncfusion.XForms.ComboBox;
using AlleLin.Models.Alpi;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Com.OneSignal.Abstractions;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        /// <summary>
        /// Metodo per caricare la lista degli appuntamenti da pagare
        /// </summary>
        /// <returns>Lista degli appuntamenti in formato List<ResponsePagamentiGPI></returns>
        public static async Task<Response<List<ResponsePagamentiGPI>>> ListaPagamentiGPI(DatiUtenza utente)
        {
            // This pre-built failure result serves every failure path below. Its stato of "500" is
            // kept for missing storage values and for caught exceptions; only the offline case
            // changes it.
            Response<List<ResponsePagamentiGPI>> errorConnessione = new Response<List<ResponsePagamentiGPI>>();
            errorConnessione.stato = "500";

            try
            {
                // ConfigureAwait(true) resumes on the captured context, so the later awaits and
                // the alert in the catch continue where the call started.
                bool conn = await ControlloConnessione().ConfigureAwait(true);

                if (!conn)
                {
                    // Offline is the only case reported as "503", so callers can tell a missing
                    // connection from other failures by stato alone.
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // SecureStorage returns null for a key that was never stored. The URL is checked
                // first, so a missing URL is reported even when the structure value is also
                // missing.
                var urlAppuntamenti = await SecureStorage.GetAsync("appuntamentiDaPagare");
                var urlStrutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita");

                if (!String.IsNullOrWhiteSpace(urlAppuntamenti))
                {
                    if (!String.IsNullOrWhiteSpace(urlStrutturaPreferita))
                    {
                        // A new Rest instance is made per call. Its type arguments fix the POST
                        // body as DatiUtenza and the expected payload as
                        // List<ResponsePagamentiGPI>.
                        var str = new Rest<DatiUtenza, List<ResponsePagamentiGPI>>();
                        // The whole utente object is the POST body, the preferred-structure value
                        // is the third argument and an empty string the fourth. The Rest response
                        // is returned as is, whether it succeeded or not.
                        var response = await str.ConnessionePost(utente, urlAppuntamenti, urlStrutturaPreferita, "").ConfigureAwait(true);
                        return response;
                    }
                    else
                    {
                        // A missing structure gets its own message, distinct from the missing-URL
                        // one below, while stato remains "500".
                        errorConnessione.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                        return errorConnessione;
                    }
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                // Any exception from the steps above ends here. The message is shown with a
                // context tag, then replaced by the generic text, so the caller receives only the
                // generic text in errore.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorListaAppuntamentiAslCid", true).ConfigureAwait(true);

                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Metodo per caricare/Eseguire il pagamento di una tipologia di appuntamenti
        /// </summary>
        /// <param name="prestazione">Appuntamento da pagare in formato ResponsePagamentiGPI</param>
        /// <returns>Appuntamenti da pagore in formato List<ResponsePagamentiGPI></returns>
        public static async Task<Response<List<ResponsePagamentiGPI>>> InizializzaPagamentoGPI(DatiUtenza utente, ResponsePagamentiGPI prestazione)
        {
            Response<List<ResponsePagamentiGPI>> errorConnessione = new Response<List<ResponsePagamentiGPI>>();
            errorConnessione.stato = "500";

            try
            {
                bool conn = await ControlloConnessione().ConfigureAwait(true);

                if (!conn)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // Reads the same "appuntamentiDaPagare" URL as ListaPagamentiGPI and posts utente
                // in the same way, so with the same utente both methods send an identical request.
                var urlAppuntamenti = await SecureStorage.GetAsync("appuntamentiDaPagare");
                var urlStrutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita");

                if (!String.IsNullOrWhiteSpace(urlAppuntamenti))
                {
                    if (!String.IsNullOrWhiteSpace(urlStrutturaPreferita))
                    {
                        var str = new Rest<DatiUtenza, List<ResponsePagamentiGPI>>();
                        var response = await str.ConnessionePost(utente, urlAppuntamenti, urlStrutturaPreferita, "").ConfigureAwait(true);
                        return response;
                    }
                    else
                    {
                        errorConnessione.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                        return errorConnessione;
                    }
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                // The alert uses the same context tag as ListaPagamentiGPI, so the tag alone does
                // not tell the two methods apart.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorListaAppuntamentiAslCid", true).ConfigureAwait(true);

                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Meodo per caricare la lista dei medici per le prestazioni ALPI
        /// </summary>
        /// <returns>Lista dei Medici ALPI in formato List<Medici></returns>
        public static async Task<Response<ObservableCollection<Medici>>> ListaMediciAlpi()
        {
            Response<ObservableCollection<Medici>> errorConnessione = new Response<ObservableCollection<Medici>>();
            errorConnessione.stato = "500";

            try
            {
                bool conn = await ControlloConnessione().ConfigureAwait(true);

                if (!conn)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                var urlMedici = await SecureStorage.GetAsync("listaMediciAlpi");

                if (!String.IsNullOrWhiteSpace(urlMedici))
                {
                    // No body is sent on this GET, so the first type argument is just object; only
                    // ObservableCollection<Medici> shapes the result.
                    var str = new Rest<object, ObservableCollection<Medici>>();
                    // Unlike the payment methods, the structure value is read only after the URL
                    // passes its check and is forwarded without an emptiness test, so a null or
                    // blank value reaches Rest unchanged.
                    var strutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita");
                    var response = await str.ConnessioneGet(urlMedici, strutturaPreferita, "").ConfigureAwait(true);
                    return response;
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorListaMediciAlpi - ", true).ConfigureAwait(true);

                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Metodo per caricare la lista delle prestazioni ALPI
        /// </summary>
        /// <param name="medico">Medico corrispondente alla lista delle prestazioni che si vogliono caricare in formato Medici</param>
        /// <returns>Lista delle prestazioni in forato List<Prestazioni></returns>
        public static async Task<Response<ObservableCollection<Prestazioni>>> ListaprestazioniAlpi(Medici medico = null, string prest = null)
        {
            Response<ObservableCollection<Prestazioni>> errorConnessione = new Response<ObservableCollection<Prestazioni>>();
            errorConnessione.stato = "500";

            try
            {
                // Result blocks the calling thread until the connectivity check finishes, unlike
                // the awaited checks in the methods above.
                bool conn = ControlloConnessione().Result;

                if (!conn)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                // Only the exact, case-sensitive value "tutte" selects the unfiltered list. Null,
                // blank or any other value, including "Tutte", falls to the per-doctor branch.
                if (!String.IsNullOrWhiteSpace(prest) && prest == "tutte")
                {
                    // The unfiltered list has its own storage key, and medico is not read on this
                    // path, so it may be null here.
                    var urlMediciTutti = await SecureStorage.GetAsync("listaPrestazioniAlpiTutte");
                    if (!String.IsNullOrWhiteSpace(urlMediciTutti))
                    {
                        var str = new Rest<object, ObservableCollection<Prestazioni>>();
                        var strutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita");
                        // This GET has the same shape as ListaMediciAlpi: no query string, the
                        // structure value, and an empty third argument.
                        var response = await str.ConnessioneGet(urlMediciTutti, strutturaPreferita, "").ConfigureAwait(true);
                        return response;
                    }
                    else
                    {
                        errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                        return errorConnessione;
                    }
                }
                else
                {
                    var urlMedici = await SecureStorage.GetAsync("listaPrestazioniAlpi");
                    if (!String.IsNullOrWhiteSpace(urlMedici))
                    {
                        var str = new Rest<Medici, ObservableCollection<Prestazioni>>();
                        var strutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita");
                        // The doctor's IDRisorsaEsterna is appended as a query string; for
                        // example, 42 gives URL + "?idRisorsaEsternaMedico=42". With medico left
                        // at its null default this line throws, and the catch turns that into a
                        // generic 500 response. No third argument is passed here.
                        var response = await str.ConnessioneGet(urlMedici + "?idRisorsaEsternaMedico=" + medico.IDRisorsaEsterna, strutturaPreferita).ConfigureAwait(true);
                        return response;
                    }
                    else
                    {
                        errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                        return errorConnessione;
                    }

                }

            }
            catch (Exception e)
            {
                // This handler reuses the doctors-list tag and omits the third alert argument
                // given in the handlers above.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorListaMediciAlpi").ConfigureAwait(true);

                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Metodo per caricare la lista delle date per le prenotazioni delle prestazioni ALPI
        /// </summary>
        /// <param name="prest">Prestazione selezionata dalla quale prendere la lista delle date in formato Prestazioni</param>
        /// <returns>Lista delle disponibilità delle prestazioni in formato List<PrenotazioneAlpi></returns>
        public static async Task<Response<ObservableCollection<PrenotazioneAlpi>>> ProposteALPI(Prestazioni prest, string dataRicerca = "")
        {
            Response<ObservableCollection<PrenotazioneAlpi>> errorConnessione = new Response<ObservableCollection<PrenotazioneAlpi>>();
            errorConnessione.stato = "500";

            try
            {
                bool conn = ControlloConnessione().Result;

                if (!conn)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // Only the URL is validated; the structure value is forwarded whatever it holds,
                // as in ListaMediciAlpi.
                var urlDate = await SecureStorage.GetAsync("listaDataAlpi");

                if (!String.IsNullOrWhiteSpace(urlDate))
                {
                    var str = new Rest<Prestazioni, ObservableCollection<PrenotazioneAlpi>>();
                    var strutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita");
                    
                    // Query values are concatenated as given. IDAgenda 7 with the default
                    // dataRicerca "" yields URL + "?idAgenda=7&dataRicerca=", which carries an
                    // empty date parameter. A null prest throws here and ends in the catch.
                    var response = await str.ConnessioneGet(urlDate + "?idAgenda=" + prest.IDAgenda + "&dataRicerca=" + dataRicerca, strutturaPreferita).ConfigureAwait(true);
                    return response;
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorListaMediciAlpi").ConfigureAwait(true);

                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Metodo per la conferma della prenotazione delle prestazioni ALPI
        /// </summary>
        /// <param name="prest">Prestazione selezionata per la prenotazione in formato PrenotazioneAlpi</param>
        /// <returns>Risultato della richeista di prenotazione</returns>
        public static async Task<Response<string>> ConfermaPrenotazioneALPI(PrenotazioneAlpi prest)
        {
            Response<string> errorConnessione = new Response<string>();
            errorConnessione.stato = "500";

            try
            {
                bool conn = await ControlloConnessione().ConfigureAwait(true);

                if (!conn)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                var urlConferma = await SecureStorage.GetAsync("confermaPrenotazioneAlpi");

                if (!String.IsNullOrWhiteSpace(urlConferma))
                {
                    var str = new Rest<PrenotazioneAlpi, string>();
                    var strutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita");

                    // The selected PrenotazioneAlpi slot is the POST body, and the reply is read
                    // as a Response<string> whose content is left to the caller to interpret.
                    var response = await str.ConnessionePost(prest, urlConferma, strutturaPreferita, "").ConfigureAwait(true);
                    return response;
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                // The context tag is the same one used by the doctors-list call, so logs from the
                // two are not distinguished by tag.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorListaMediciAlpi - ", true).ConfigureAwait(true);

                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Cancels an ALPI booking by posting a body assembled from the appointment and the user,
        /// rather than sending either object directly. Both the cancel URL and the structure value
        /// must be in storage; either one missing yields a 500 response with its own message.
        /// </summary>
        public static async Task<Response<string>> annullaPrenotazioneALPI(ResponseAppuntamenti appuntamento, Utenza utente)
        {
            Response<string> errorConnessione = new Response<string>();

            errorConnessione.stato = "500";

            try
            {
                // As in the other ALPI list calls, the connectivity check is waited on through
                // Result instead of being awaited.
                bool conn = ControlloConnessione().Result;

                if (!conn)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // userStorage holds the cancel endpoint URL, read under the
                // "annullaPrenotazioneAlpi" key.
                var userStorage = await SecureStorage.GetAsync("annullaPrenotazioneAlpi");

                var urlStrutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita");

                // The URL is tested before the structure value, matching the order used by the
                // payment methods.
                if (!string.IsNullOrWhiteSpace(userStorage))
                {
                    if (!String.IsNullOrWhiteSpace(urlStrutturaPreferita))
                    {
                        // The booking id is built with + from PrefissoAgendaRiferimento followed
                        // by CodiceUnivoco, and the tax code and user type are copied from utente.
                        // A null appuntamento or utente throws here and is caught below.
                        var body = new AnnullaPrenotazioneALPI
                        {
                            idPrenotazioneNoSogei = appuntamento.PrefissoAgendaRiferimento + appuntamento.CodiceUnivoco,
                            CodiceFiscale = utente.codiceFiscale,
                            TipoUtenza = utente.TipoUtenza
                        };
                        var str = new Rest<AnnullaPrenotazioneALPI, string>();
                        // The assembled body is posted with the structure value as the third
                        // argument, and Rest's reply is returned unchanged.
                        var response = await str.ConnessionePost(body, userStorage, urlStrutturaPreferita, "").ConfigureAwait(true);
                        return response;
                    }
                    else
                    {
                        errorConnessione.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                        return errorConnessione;
                    }
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                // Unlike the earlier handlers, this tag names the cancel operation, so alerts from
                // this method can be told apart from the ALPI list calls.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorAnnullaPrenotazione - Connessioni").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }
    }
}
