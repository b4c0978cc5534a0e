/*
 * Wraps backend calls for booking confirmation, terms acceptance, account deletion, payments,
 * facilities, password recovery, tutorial slides and screening, each in a method that returns a
 * Response<T> instead of throwing for the usual failures. Most methods follow one path: build a
 * fallback Response, ask ControlloConnessione for connectivity, read the endpoint address from
 * SecureStorage under a fixed key, then hand a payload to a Rest<,> instance, to ConnessionePost
 * or to DownloadPdf.ConnessionePostPdf. The stored addresses and the "strutturaPreferita" value
 * are shared state that these methods only read, so they must be in SecureStorage before any call,
 * or the call ends with Vocabolario.ErroreLetturaUrl or ErroreLetturaStrutturaPreferita. Most
 * methods catch exceptions, show them through DisplayAlertStatic and return
 * messaggioErroreGenerico; InizializzaPagamento, InizializzaPagamentoPridaNex and CambioOperatore
 * have no try, so their exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni.Asl;
using AlleLin.Models.ResponseConnessioni.Asl.Screening;
using AlleLin.Models.ResponseConnessioni.PridaNex;
using AlleLin.Models.ResponseConnessioni.FennoDex;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.TutorialOnboarding;
using AlleLin.Models.Utenze;
using AlleLin.ViewModels;
using Xamarin.Essentials;

namespace AlleLin.Services
{
    //TUTTE LE CONNESSIONI ALL'API
    public static partial class Connessioni
    {

        /// <summary>
        /// Posts the chosen services to the address stored under "ConfirmaPrenotazione"-style key
        /// "ConfermaPrenotazione", together with the stored preferred facility, and returns the
        /// string reply as Rest produces it. Only each item's idPrestazioneAnagrafica is sent, so
        /// other fields of the collection never leave the device. Unlike ListaPagamenti, the
        /// preferred facility is not checked for blank before posting.
        /// </summary>
        public static async Task<Response<string>> ConfermaAppuntamentoCyriDex(ObservableCollection<ResponsePrimaDisponibilitaFennoDex> prestazioni)
        {
            // The fallback Response starts at stato "500" and is reused on every early exit; only
            // the no-connectivity branch overwrites it with "503", so the blank-address and
            // exception paths both report "500".
            Response<string> errorConnessione = new Response<string>();
            errorConnessione.stato = "500";
            try
            {
                //CONTROLLO CONNESSIONE INTERNET
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
                //URL EFFETTIVO
                string url = await SecureStorage.GetAsync("ConfermaPrenotazione").ConfigureAwait(true);

                // inviare la lista
                if (!String.IsNullOrWhiteSpace(url))
                {
                    //CICLO PER MODEL PERSONALIZZATO PER RISPETTARE IL WS ASL
                    Rest<object, string> rest = new Rest<object, string>();
                    // The body is rebuilt in the shape the web service expects: one ExpandoObject
                    // per service, each with a single member idPrestazione. For example two
                    // services with idPrestazioneAnagrafica 7 and 9 give a list of two objects,
                    // idPrestazione 7 and idPrestazione 9, in the collection's order. An empty
                    // collection posts an empty list; a null one throws inside the foreach and
                    // ends in the catch with the generic message.
                    List<object> listaIdPrestazioniEffettive = new List<object>();
                    foreach (ResponsePrimaDisponibilitaFennoDex prestazione in prestazioni)
                    {

                        // ExpandoObject lets the member be named idPrestazione without a dedicated
                        // model class; renaming this member changes what the service receives.
                        dynamic idPrestazioni = new ExpandoObject();
                        idPrestazioni.idPrestazione = prestazione.idPrestazioneAnagrafica;

                        listaIdPrestazioniEffettive.Add(idPrestazioni);
                    }

                    //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                    return await rest.ConnessionePost(listaIdPrestazioniEffettive, url, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }
            }
            catch (Exception ex)
            {
                // The raw exception message is shown only in the alert, tagged with the call name;
                // the Response then carries the generic vocabulary text, so callers never see
                // ex.Message.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorConfermaAppuntamento - WebHospital").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Sends a GET to the address stored under "accettaTermini", passing the preferred facility
        /// as read, and returns the reply string untouched. There is no body: the call itself is
        /// the acceptance, as far as this client is concerned.
        /// </summary>
        public static async Task<Response<string>> AccettaTerminiDiServizio()
        {
            // Read before the try block, so an exception from SecureStorage here propagates to the
            // caller instead of reaching the catch below; a blank or null value is passed on to
            // Rest unchecked.
            string StrutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
            Response<string> errorConnessione = new Response<string>();
            // This method's fallback stato is "600", unlike the "500" of its siblings, so callers
            // that branch on stato see "600" for the blank-address and exception paths here.
            errorConnessione.stato = "600";
            try
            {
                //CONTROLLO CONNESSIONE INTERNET
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
                //URL EFFETTIVO
                string url = await SecureStorage.GetAsync("accettaTermini").ConfigureAwait(true);
                if (!String.IsNullOrWhiteSpace(url))
                {
                    //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                    Rest<object, string> rest = new Rest<object, string>();
                    // A new Rest instance per call keeps no state between requests; the generic
                    // arguments fix the reply type to string.
                    return await rest.ConnessioneGet(url, StrutturaPreferita, "").ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorEliminaAccount").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Asks the server to delete the account, proving it with the current password; only the
        /// output of SupportoPass.ConvertPswToSHA512 is sent, never the typed text. Returns the
        /// string reply from Rest unchanged on success.
        /// </summary>
        public static async Task<Response<string>> EliminaAccount(string psw)
        {
            // Read outside the try block, so a storage failure on this line reaches the caller
            // rather than the catch.
            string StrutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
            Response<string> errorConnessione = new Response<string>();
            errorConnessione.stato = "500";
            try
            {
                //CONTROLLO CONNESSIONE INTERNET
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                ///RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
                ///URL EFFETTIVO
                string url = await SecureStorage.GetAsync("eliminaAccount").ConfigureAwait(true);

                if (!String.IsNullOrWhiteSpace(url))
                {
                    // The body is a one-entry dictionary keyed "psw"; the key name is the contract
                    // with the endpoint, and the value is the hashed form of psw.
                    var data = new Dictionary<string, object>
                    {
                        { "psw", SupportoPass.ConvertPswToSHA512(psw) }
                    };

                    //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                    Rest<object, string> rest = new Rest<object, string>();
                    // Unlike the other calls, this passes no preferred facility; the hashed
                    // password travels in the POST body, not in the address.
                    return await rest.ConnessionePost(data, url).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorEliminaAccount").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Fetches personal information through a GET to the address stored under
        /// "infoPersonaliEmail", passing the preferred facility; no user data is sent in a body, so
        /// the reply depends on what Rest attaches and on the facility value.
        /// </summary>
        public static async Task<Response<string>> infoPersonaliEmail()
        {
            // Read before the try block, so a SecureStorage exception here propagates to the
            // caller; the value is passed on without a blank check.
            string StrutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
            Response<string> errorConnessione = new Response<string>();
            errorConnessione.stato = "500";
            try
            {
                //CONTROLLO CONNESSIONE INTERNET
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
                //URL EFFETTIVO
                string url = await SecureStorage.GetAsync("infoPersonaliEmail").ConfigureAwait(true);
                if (!String.IsNullOrWhiteSpace(url))
                {
                    //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                    Rest<object, string> rest = new Rest<object, string>();
                    return await rest.ConnessioneGet(url, StrutturaPreferita, "").ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorEliminaAccount").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Posts the user to one of two stored addresses and returns the payments as a
        /// List&lt;ResponsePagamenti&gt;. The storico flag picks which list is asked for; both the
        /// chosen address and the preferred facility must be non-blank before any request is made.
        /// </summary>
        public static async Task<Response<List<ResponsePagamenti>>> ListaPagamenti(DatiUtenza utente, bool storico = false)
        {
            Response<List<ResponsePagamenti>> errorConnessione = new Response<List<ResponsePagamenti>>();
            errorConnessione.stato = "500";
            try
            {
                //CONTROLLO CONNESSIONE INTERNET
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
                //URL EFFETTIVO
                string urlPagamenti = "";
                // The flag chooses the storage key: false, the default, reads
                // "appuntamentiDaPagare"; true reads "storicoPagamenti". Both branches share the
                // same request and reply type, so only the address differs between pending and
                // past payments.
                if (!storico)
                {
                    urlPagamenti = await SecureStorage.GetAsync("appuntamentiDaPagare").ConfigureAwait(true);
                }
                else
                {
                    urlPagamenti = await SecureStorage.GetAsync("storicoPagamenti").ConfigureAwait(true);
                }

                // Read after the address but checked second: if both are blank the caller gets
                // ErroreLetturaUrl, and ErroreLetturaStrutturaPreferita only appears when the
                // address exists.
                string StrutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                if (!String.IsNullOrWhiteSpace(urlPagamenti))
                {
                    if (!String.IsNullOrWhiteSpace(StrutturaPreferita))
                    {
                        //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                        Rest<Utenza, List<ResponsePagamenti>> rest = new Rest<Utenza, List<ResponsePagamenti>>();
                        // utente is posted as the body through a Rest typed on Utenza, with the
                        // facility passed alongside the address.
                        return await rest.ConnessionePost(utente, urlPagamenti, StrutturaPreferita).ConfigureAwait(true);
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
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorListaPagamenti").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Starts a payment for one appointment by posting the user and appointment identifiers to
        /// the address under "inizializzaPagamento". With no try block, exceptions from storage,
        /// from reading utente or prestazione, or from Rest reach the caller; a null utente or
        /// prestazione therefore throws instead of returning a Response.
        /// </summary>
        public static async Task<Response<string>> InizializzaPagamento(DatiUtenza utente, ResponsePagamenti prestazione)
        {
            //CONTROLLO CONNESSIONE INTERNET
            if (!await ControlloConnessione().ConfigureAwait(true))
            {
                // The fallback Response is only built on the path that needs it; the
                // no-connectivity branch sets stato "503" explicitly.
                Response<string> errorConnessione = new Response<string>();
                errorConnessione.stato = "503";
                errorConnessione.errore = Vocabolario.MessaggioConnessione;
                return errorConnessione;
            }

            //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
            //URL EFFETTIVO
            string urlInizializzaPagamento = await SecureStorage.GetAsync("inizializzaPagamento").ConfigureAwait(true);

            if (!String.IsNullOrWhiteSpace(urlInizializzaPagamento))
            {
                // The body has five members, two from the user (codiceFiscale, id from
                // IdAnagrafica) and three from the appointment (idAccettazione, tipoEntita,
                // idRichiestaSSOL). StampaRicevutaPagamento builds the same five members, so both
                // endpoints receive matching identifiers.
                dynamic dataRich = new ExpandoObject();
                dataRich.codiceFiscale = utente.codiceFiscale;
                dataRich.id = utente.IdAnagrafica;
                dataRich.idAccettazione = prestazione.idAccettazione;
                dataRich.tipoEntita = prestazione.tipoEntita;
                dataRich.idRichiestaSSOL = prestazione.idRichiestaSSOL;

                //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                Rest<object, string> rest = new Rest<object, string>();
                // The preferred facility is read inline and passed as is; unlike ListaPagamenti,
                // no blank check stops the request.
                return await rest.ConnessionePost(dataRich, urlInizializzaPagamento, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true);
            }
            else
            {
                // stato is not assigned here, so it keeps whatever value a new Response<string>
                // starts with, unlike the catch paths elsewhere that start from "500".
                Response<string> errorConnessione = new Response<string>();
                errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Posts an anonymous object with idAccettazione, the user's codiceFiscale and email to the
        /// address under "cambioOperatoreImpegnativa", through the class's own ConnessionePost
        /// rather than a Rest instance. There is no try block, so exceptions, including a null
        /// utente, reach the caller.
        /// </summary>
        public static async Task<Response<string>> CambioOperatore(DatiUtenza utente, string idAccettazione)
        {
            //CONTROLLO CONNESSIONE INTERNET
            if (!await ControlloConnessione().ConfigureAwait(true))
            {
                Response<string> errorConnessione = new Response<string>();
                errorConnessione.stato = "503";
                errorConnessione.errore = Vocabolario.MessaggioConnessione;
                return errorConnessione;
            }

            //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
            //URL EFFETTIVO
            string urlCambioOperatore = await SecureStorage.GetAsync("cambioOperatoreImpegnativa").ConfigureAwait(true);
            // A blank address returns ErroreLetturaUrl without touching the network; the facility
            // read only happens on the posting path.
            if (!String.IsNullOrWhiteSpace(urlCambioOperatore))
            {
                //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                return await ConnessionePost(new { idAccettazione = idAccettazione, codiceFiscale = utente.codiceFiscale, email = utente.email },
                    urlCambioOperatore, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true);
            }
            else
            {
                Response<string> errorConnessione = new Response<string>();
                errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Fetches an image through a GET to the address under "immagineIdOperatore", and returns
        /// it as the string reply of Rest; both the address and the preferred facility must be
        /// non-blank, checked in that order.
        /// </summary>
        public static async Task<Response<string>> ImmagineIdOperatore()
        {
            Response<string> errorConnessione = new Response<string>();
            errorConnessione.stato = "500";
            try
            {
                //CONTROLLO CONNESSIONE INTERNET
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
                //URL EFFETTIVO
                string urlImmagineIdOperatore = await SecureStorage.GetAsync("immagineIdOperatore").ConfigureAwait(true);
                // Read unconditionally, even when the address turns out blank and this value is
                // never used.
                string StrutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                if (!String.IsNullOrWhiteSpace(urlImmagineIdOperatore))
                {
                    if (!String.IsNullOrWhiteSpace(StrutturaPreferita))
                    {
                        //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                        Rest<object, string> rest = new Rest<object, string>();

                        return await rest.ConnessioneGet(urlImmagineIdOperatore, StrutturaPreferita, "").ConfigureAwait(true);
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
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorImmagineIdOperatore").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Downloads a payment receipt: posts the user and appointment identifiers to the address
        /// under "stampaRicevutaPagamento" and returns DownloadPdf.ConnessionePostPdf's
        /// Response&lt;bool&gt;. The bool reply, rather than the document bytes, is what callers
        /// get back here.
        /// </summary>
        public static async Task<Response<bool>> StampaRicevutaPagamento(DatiUtenza utente, ResponsePagamenti appuntamento)
        {
            Response<bool> errorConnessione = new Response<bool>();
            errorConnessione.stato = "500";
            try
            {
                //CONTROLLO CONNESSIONE INTERNET
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
                //URL EFFETTIVO
                string url = await SecureStorage.GetAsync("stampaRicevutaPagamento").ConfigureAwait(true);
                if (!String.IsNullOrWhiteSpace(url))
                {
                    // Same five members as InizializzaPagamento's body, so a receipt is addressed
                    // with the identifiers that started the payment.
                    dynamic data = new ExpandoObject();
                    data.codiceFiscale = utente.codiceFiscale;
                    data.id = utente.IdAnagrafica;
                    data.idAccettazione = appuntamento.idAccettazione;
                    data.tipoEntita = appuntamento.tipoEntita;
                    data.idRichiestaSSOL = appuntamento.idRichiestaSSOL;

                    //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                    return await DownloadPdf.ConnessionePostPdf(data, url).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorStampaRicevutaPagamento").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Same flow as ListaPagamenti and the same storage keys, but the reply is read as
        /// PridaNex appointments.
        /// </summary>
        public static async Task<Response<List<ResponseAppuntamentiPridaNex>>> ListaPagamentiPridaNex(DatiUtenza utente, bool storico = false)
        {
            // Only the reply type differs from ListaPagamenti; the storico flag picks
            // "appuntamentiDaPagare" or "storicoPagamenti" the same way.
            Response<List<ResponseAppuntamentiPridaNex>> errorConnessione = new Response<List<ResponseAppuntamentiPridaNex>>();
            errorConnessione.stato = "500";
            try
            {
                //CONTROLLO CONNESSIONE INTERNET
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
                //URL EFFETTIVO
                string urlPagamenti = "";
                if (!storico)
                {
                    urlPagamenti = await SecureStorage.GetAsync("appuntamentiDaPagare").ConfigureAwait(true);
                }
                else
                {
                    urlPagamenti = await SecureStorage.GetAsync("storicoPagamenti").ConfigureAwait(true);
                }

                string StrutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                // Address first, facility second: a missing address wins over a missing facility
                // when both are blank.
                if (!String.IsNullOrWhiteSpace(urlPagamenti))
                {
                    if (!String.IsNullOrWhiteSpace(StrutturaPreferita))
                    {
                        //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                        Rest<Utenza, List<ResponseAppuntamentiPridaNex>> rest = new Rest<Utenza, List<ResponseAppuntamentiPridaNex>>();
                        return await rest.ConnessionePost(utente, urlPagamenti, StrutturaPreferita).ConfigureAwait(true);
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
            catch (Exception ex)
            {
                // The catch tag matches ListaPagamenti's, so alerts from both methods carry the
                // same label.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorListaPagamenti").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Same payload as InizializzaPagamento, built from an PridaNex appointment; exceptions
        /// also propagate here.
        /// </summary>
        public static async Task<Response<string>> InizializzaPagamentoPridaNex(DatiUtenza utente, ResponseAppuntamentiPridaNex prestazione)
        {
            //CONTROLLO CONNESSIONE INTERNET
            if (!await ControlloConnessione().ConfigureAwait(true))
            {
                Response<string> errorConnessione = new Response<string>();
                errorConnessione.stato = "503";
                errorConnessione.errore = Vocabolario.MessaggioConnessione;
                return errorConnessione;
            }

            //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
            //URL EFFETTIVO
            string urlInizializzaPagamento = await SecureStorage.GetAsync("inizializzaPagamento").ConfigureAwait(true);

            if (!String.IsNullOrWhiteSpace(urlInizializzaPagamento))
            {
                // Copies the same five members as InizializzaPagamento, read from a
                // ResponseAppuntamentiPridaNex instead of a ResponsePagamenti, so both appointment
                // types must expose idAccettazione, tipoEntita and idRichiestaSSOL.
                dynamic data = new ExpandoObject();
                data.codiceFiscale = utente.codiceFiscale;
                data.id = utente.IdAnagrafica;
                data.idAccettazione = prestazione.idAccettazione;
                data.tipoEntita = prestazione.tipoEntita;
                data.idRichiestaSSOL = prestazione.idRichiestaSSOL;

                //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                Rest<object, string> rest = new Rest<object, string>();
                // Facility passed as read, without a blank check; any exception here propagates
                // since there is no try.
                return await rest.ConnessionePost(data, urlInizializzaPagamento, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true);
            }
            else
            {
                // stato is left at the default of a new Response<string>, as in
                // InizializzaPagamento.
                Response<string> errorConnessione = new Response<string>();
                errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Receipt download for the second appointment type, reusing the "stampaRicevutaPagamento"
        /// address. The body carries only the three appointment identifiers; codiceFiscale and id
        /// are not sent, although utente is a parameter.
        /// </summary>
        public static async Task<Response<bool>> StampaRicevutaPagamentoPridaNex(DatiUtenza utente, ResponseAppuntamentiPridaNex appuntamento)
        {
            Response<bool> errorConnessione = new Response<bool>();
            errorConnessione.stato = "500";

            try
            {
                //CONTROLLO CONNESSIONE INTERNET
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
                //URL EFFETTIVO
                string url = await SecureStorage.GetAsync("stampaRicevutaPagamento").ConfigureAwait(true);
                if (!String.IsNullOrWhiteSpace(url))
                {
                    // Three members instead of the five built in StampaRicevutaPagamento:
                    // idAccettazione, tipoEntita and idRichiestaSSOL.
                    dynamic data = new ExpandoObject();
                    data.idAccettazione = appuntamento.idAccettazione;
                    data.tipoEntita = appuntamento.tipoEntita;
                    data.idRichiestaSSOL = appuntamento.idRichiestaSSOL;

                    //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                    return await DownloadPdf.ConnessionePostPdf(data, url).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorStampaRicevutaPagamento").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Lists facilities through a GET to the address under "listaStruttureAsl", the same key
        /// name used for the Asl facility list, and reads the reply as
        /// List&lt;ResponseStruttureErogatriciAsl&gt;. Address and preferred facility must both be
        /// non-blank.
        /// </summary>
        public static async Task<Response<List<ResponseStruttureErogatriciAsl>>> listaOfferteStrutturePridaNex()
        {
            Response<List<ResponseStruttureErogatriciAsl>> errorConnessione = new Response<List<ResponseStruttureErogatriciAsl>>();
            errorConnessione.stato = "500";
            try
            {
                //CONTROLLO CONNESSIONE INTERNET
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
                //URL EFFETTIVO
                string urlStrutture = await SecureStorage.GetAsync("listaStruttureAsl").ConfigureAwait(true);
                // Read before the address check so both values are available for the nested checks
                // below, address first.
                string StrutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                if (!String.IsNullOrWhiteSpace(urlStrutture))
                {
                    if (!String.IsNullOrWhiteSpace(StrutturaPreferita))
                    {
                        //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                        Rest<object, List<ResponseStruttureErogatriciAsl>> rest = new Rest<object, List<ResponseStruttureErogatriciAsl>>();
                        return await rest.ConnessioneGet(urlStrutture, StrutturaPreferita, "").ConfigureAwait(true);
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
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "listaOfferteStrutturePridaNex").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Posts the chosen facility object to the address under "listaPrestazioniAsl" and returns
        /// the services as an ObservableCollection&lt;string&gt;. The whole
        /// ResponseStruttureErogatriciAsl instance is the body, so its serialized members define
        /// what the service filters on.
        /// </summary>
        public static async Task<Response<ObservableCollection<string>>> listaPrestazioniPridaNex(ResponseStruttureErogatriciAsl strutturaSelezionata)
        {
            Response<ObservableCollection<string>> errorConnessione = new Response<ObservableCollection<string>>();
            errorConnessione.stato = "500";
            try
            {
                //CONTROLLO CONNESSIONE INTERNET
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
                //URL EFFETTIVO
                string urlListaPrestazioni = await SecureStorage.GetAsync("listaPrestazioniAsl").ConfigureAwait(true);
                string StrutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                if (!String.IsNullOrWhiteSpace(urlListaPrestazioni))
                {
                    if (!String.IsNullOrWhiteSpace(StrutturaPreferita))
                    {
                        //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                        Rest<ResponseStruttureErogatriciAsl, ObservableCollection<string>> rest = new Rest<ResponseStruttureErogatriciAsl, ObservableCollection<string>>();
                        // Rest is typed with the facility model as input and a string collection
                        // as output; a null strutturaSelezionata is passed on as is.
                        return await rest.ConnessionePost(strutturaSelezionata, urlListaPrestazioni, StrutturaPreferita).ConfigureAwait(true);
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
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "listaPrestazioniPridaNex").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Starts password recovery by posting only the email to the address under
        /// "recuperoPswOblio", through the class's ConnessionePost with the preferred facility; the
        /// email is not checked for blank here.
        /// </summary>
        public static async Task<Response<string>> RecuperoPassword(string email)
        {
            Response<string> errorConnessione = new Response<string>();
            errorConnessione.stato = "500";
            try
            {
                //CONTROLLO CONNESSIONE INTERNET
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
                //URL EFFETTIVO
                string urlrecuperoPswOblio = await SecureStorage.GetAsync("recuperoPswOblio").ConfigureAwait(true);
                if (!String.IsNullOrWhiteSpace(urlrecuperoPswOblio))
                {
                    //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                    return await ConnessionePost(new { email = email }, urlrecuperoPswOblio, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorRecuperoPassword").ConfigureAwait(true);

                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Checks a recovery PIN by posting email and pinCode to the address under
        /// "verificaPINPass". The PIN is sent as typed, unlike passwords in this file, which are
        /// hashed before sending.
        /// </summary>
        public static async Task<Response<string>> VerificaPinPassword(string email, string pinCode)
        {
            Response<string> errorConnessione = new Response<string>();
            errorConnessione.stato = "500";
            try
            {
                //CONTROLLO CONNESSIONE INTERNET
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
                //URL EFFETTIVO
                string url = await SecureStorage.GetAsync("verificaPINPass").ConfigureAwait(true);
                // A blank address stops here with ErroreLetturaUrl and stato "500", without
                // posting.
                if (!String.IsNullOrWhiteSpace(url))
                {
                    //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                    return await ConnessionePost(new { email = email, pinCode = pinCode }, url, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorVerificaPin").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Changes the password for a signed-in user, posting the address under "urlCambioPassword"
        /// both values through SupportoPass.ConvertPswToSHA512, under the members oldPassword and
        /// password; no plain password leaves this method.
        /// </summary>
        public static async Task<Response<string>> ModificaPassword(string oldPsw, string newPassword)
        {
            Response<string> errorConnessione = new Response<string>();
            errorConnessione.stato = "500";
            try
            {
                //CONTROLLO CONNESSIONE INTERNET
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
                //URL EFFETTIVO
                string url = await SecureStorage.GetAsync("urlCambioPassword").ConfigureAwait(true);
                if (!String.IsNullOrWhiteSpace(url))
                {
                    //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                    return await ConnessionePost(new { oldPassword = SupportoPass.ConvertPswToSHA512(oldPsw), password = SupportoPass.ConvertPswToSHA512(newPassword) }, url, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorModificaPassword").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Sets a new password after PIN verification: posts email and the hashed new password, as
        /// nuovaPassword, to the address under "ModificaPasswordOblio". No old password is sent, so
        /// the server side must rely on the earlier PIN check from VerificaPinPassword.
        /// </summary>
        public static async Task<Response<string>> ModificaPasswordPin(string email, string newPassword)
        {
            Response<string> errorConnessione = new Response<string>();
            errorConnessione.stato = "500";
            try
            {
                //CONTROLLO CONNESSIONE INTERNET
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
                //URL EFFETTIVO
                string url = await SecureStorage.GetAsync("ModificaPasswordOblio").ConfigureAwait(true);
                if (!String.IsNullOrWhiteSpace(url))
                {
                    //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                    return await ConnessionePost(new { email = email, nuovaPassword = SupportoPass.ConvertPswToSHA512(newPassword) }, url, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorModificaPasswordPin").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Loads onboarding slides through a GET with query parameters to the address under
        /// "slideTutorial", returning them as an ObservableCollection&lt;Boarding&gt;.
        /// strutturaGlobal chooses between the global set and the preferred facility's set.
        /// </summary>
        public static async Task<Response<ObservableCollection<Boarding>>> Tutorial(string tutorial = "", bool strutturaGlobal = true)
        {
            // "default" is what is sent whenever the global set is wanted or no facility is
            // stored. Example: strutturaGlobal false with a blank stored facility still sends
            // "default"; with a stored facility it sends that value.
            string StrutturaPreferita = "default";
            if (!strutturaGlobal)
            {
                // SecureStorage is read twice, once for the check and once for the value; both
                // reads happen before the try, so a storage exception here reaches the caller.
                if (!String.IsNullOrWhiteSpace(await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)))
                {
                    StrutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                }
            }
            Response<ObservableCollection<Boarding>> errorConnessione = new Response<ObservableCollection<Boarding>>();
            errorConnessione.stato = "500";
            try
            {
                //CONTROLLO CONNESSIONE INTERNET
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
                //URL EFFETTIVO
                string url = await SecureStorage.GetAsync("slideTutorial").ConfigureAwait(true);
                if (!String.IsNullOrWhiteSpace(url))
                {
                    // Two parameters go to ConnessioneGetParams: "struttura" with the chosen
                    // facility and "tutorial" with the caller's tutorial name.
                    var data = new Dictionary<string, object>();
                    data.Add("struttura", StrutturaPreferita);
                    data.Add("tutorial", tutorial);

                    //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                    Rest<object, ObservableCollection<Boarding>> rest = new Rest< object, ObservableCollection<Boarding>>();
                    // The facility travels only inside the parameters; no separate facility
                    // argument is given, unlike ConnessioneGet elsewhere.
                    return await rest.ConnessioneGetParams(url,data).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorModificaPassword").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }
        /// <summary>
        /// Posts the user to the address under "Screening" and reads the reply as a single
        /// ResponseScreening. Address and preferred facility must both be non-blank, checked in
        /// that order.
        /// </summary>
        public static async Task<Response<ResponseScreening>> Screening(DatiUtenza utente)
        {
            Response<ResponseScreening> errorConnessione = new Response<ResponseScreening>();
            errorConnessione.stato = "500";
            try
            {
                //CONTROLLO CONNESSIONE INTERNET
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                //RECUPERO DI TUTTE LE INFORMAZIONI NECESSARIE ALLA CONNESSIONE DALLO SECURESTORAGE
                //URL EFFETTIVO
                string urlScreening = await SecureStorage.GetAsync("Screening").ConfigureAwait(true);
                string StrutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                if (!String.IsNullOrWhiteSpace(urlScreening))
                {
                    if (!String.IsNullOrWhiteSpace(StrutturaPreferita))
                    {
                        //LIBRERIA CHE EFFETTUA LA RICHIESTA SUL WEBSERVICE 
                        Rest<Utenza, ResponseScreening> rest = new Rest <Utenza, ResponseScreening>();
                        // utente is the body, sent through a Rest typed on Utenza, with the
                        // facility passed next to the address.
                        return await  rest.ConnessionePost(utente, urlScreening, StrutturaPreferita).ConfigureAwait(true);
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
            catch (Exception ex)
            {
                // The exception message goes to the alert under the tag shown; the caller receives
                // stato "500" and the generic message.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorListaPagamenti").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }
    }
}
