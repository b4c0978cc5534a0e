/*
 * Sends contact and appointment requests to remote endpoints through static methods that all run
 * the same sequence: an awaited connectivity check, a SecureStorage lookup of the endpoint URL
 * (plus, in every method except AggiungiContatto and ModificaContatto, the preferred facility code
 * under strutturaPreferita), then one Rest POST or GET whose result is returned. Failures before
 * the request never throw. They come back as a Response whose stato is "503" when offline and
 * "500" otherwise, with a Vocabolario message in errore. A thrown exception is first shown through
 * DisplayAlertStatic and then turned into the same generic 500 response. The appointment methods
 * come in parallel sets per backend region that read the same storage keys, so the URLs stored
 * there decide which server is reached. DatiContattoPrincipale also writes the app-wide
 * BooleanDiControllo medico flag, and the CyriDex region adds availability searches and a
 * confirmation call for moving an appointment.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni.FennoDex;
using AlleLin.Models.ResponseConnessioni.Asl;
using AlleLin.Models.ResponseConnessioni.PridaNex;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.Utenze;
using AlleLin.StringResources;
using Xamarin.Essentials;
using ResponseAppuntamentiPridaNex = AlleLin.Models.ResponseConnessioni.PridaNex.ResponseAppuntamentiPridaNex;
using BooleanDiControllo = AlleLin.Models.BooleanDiControllo;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        /// <summary>
        /// Metodo rest per aggiungere un Utente.
        /// </summary>
        /// <param name="user">dati dello user</param>
        public static async Task<Response<DatiUtenza>> AggiungiContatto(DatiUtenza user, int step)
        {
            // The error response is built before the try block, so every early exit below returns
            // this one object. Those exits are the offline check, a blank URL and a caught
            // exception, and they differ only in the stato and errore written on each path.
            var errorConnessione = new Response<DatiUtenza>();
            // "500" is the default status for every failure path except lost connectivity, which
            // overwrites it with "503". A blank URL and a caught exception both keep 500, so
            // callers cannot tell them apart by stato alone and must read errore.
            errorConnessione.stato = "500";
            try
            {
                // ControlloConnessione is awaited before anything is read from storage. An offline
                // device therefore never touches SecureStorage or the network and gets the 503
                // response carrying Vocabolario.MessaggioConnessione.
                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                // Starts as an empty string so that an unrecognised step leaves it blank. The
                // IsNullOrWhiteSpace test below then turns that into the URL-read error instead of
                // a request to an empty address.
                var urlAddCitizen = "";
                // step picks the endpoint: 1 reads the aggiungiContattoStep1 key and 2 reads
                // AggiungiNuovoContatto, and both post the same DatiUtenza body. Example: step = 3
                // reaches default, urlAddCitizen stays "", and the caller receives stato "500"
                // with ErroreLetturaUrl.
                switch (step)
                {
                    case 1:
                        // SecureStorage.GetAsync yields null when nothing was stored under the
                        // key. That null is caught by the same IsNullOrWhiteSpace check as the
                        // blank string from the default branch.
                        urlAddCitizen = await SecureStorage.GetAsync("aggiungiContattoStep1").ConfigureAwait(true);
                        break;
                    case 2:
                        urlAddCitizen = await SecureStorage.GetAsync("AggiungiNuovoContatto").ConfigureAwait(true);
                        break;
                    default:
                    {
                        // The invalid-step message is written to the console only when the
                        // AppResources.Sviluppo string equals "true" exactly. Otherwise the
                        // default branch is silent, and the only trace of a bad step is the
                        // URL-read error returned below.
                        if (AppResources.Sviluppo == "true")
                        {
                            System.Console.WriteLine("errorStep: numero step non valido");
                        }

                        break;
                    }
                }
                
                // Null, empty and whitespace-only values are all rejected here. This covers a key
                // that was never stored, an unknown step and a stored blank string alike.
                if (!string.IsNullOrWhiteSpace(urlAddCitizen))
                {
                    // Rest is typed on the request body first and the response payload second.
                    // Here both are DatiUtenza, so the server's reply is read back as a contact
                    // record.
                    var rest = new Rest<DatiUtenza, DatiUtenza>();

                    // The third argument, which the appointment calls fill with the
                    // strutturaPreferita code, is an empty string because this method never reads
                    // that key. The Rest response, with its own stato and errore, is handed
                    // straight back to the caller.
                    return await rest.ConnessionePost(user, urlAddCitizen, "", "", null).ConfigureAwait(true);
                }
                else
                {
                    // Reached when the URL is blank, whether from an unstored key or an unmatched
                    // step. stato still holds the "500" set at the top.
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (System.Exception e)
            {
                // The exception message goes to DisplayAllertCatch with a per-method tag before
                // anything is returned. The caller never receives the exception itself, only the
                // generic message in errore with stato still at "500".
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorAggiungiContatto").ConfigureAwait(true);
                errorConnessione.errore = AlleLin.Models.ClasseVocabolario.Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Metodo rest per modificare un Utente.
        /// </summary>
        /// <param name="user">dati dello user</param>
        public static async Task<Response<DatiUtenza>> ModificaContatto(DatiUtenza user)
        {
            var errorConnessione = new Response<DatiUtenza>();
            errorConnessione.stato = "500";
            try
            {
                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // Editing reads one fixed endpoint under the modAssistito key, with no step switch
                // and no facility lookup. Otherwise it follows AggiungiContatto: it posts the full
                // DatiUtenza and expects a DatiUtenza back.
                var urlAddCitizen = await SecureStorage.GetAsync("modAssistito").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(urlAddCitizen))
                {
                    var rest = new Rest<DatiUtenza, DatiUtenza>();

                    // The Rest response is returned as it is, so a failure reported by the server
                    // reaches the caller through that response's stato and errore rather than
                    // through errorConnessione.
                    return await rest.ConnessionePost(user, urlAddCitizen, "", "", null).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorModificaContatto").ConfigureAwait(true);
                errorConnessione.errore = AlleLin.Models.ClasseVocabolario.Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Metodo Rest per il recupero del Username.
        /// </summary>
        public static async Task<Response<string>> RecuperoUsername(string email)
        {
            var errorConnessione = new Response<string>();
            errorConnessione.stato = "500";
            try
            {
                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                // Both keys are read before either is checked, and the URL is tested first. When
                // both are unset, the caller gets ErroreLetturaUrl, not the facility error.
                string recoveryUsernameUrl = await SecureStorage.GetAsync("recoveryUsernameUrl").ConfigureAwait(true);
                string codiceStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                if (!string.IsNullOrWhiteSpace(recoveryUsernameUrl))
                {
                    if (!string.IsNullOrWhiteSpace(codiceStruttura))
                    {
                        var rest = new Rest<DatiRecupero, string>();
                        // The email is wrapped in a new DatiRecupero and posted with the facility
                        // code as the third argument. This call passes four arguments instead of
                        // the five used by the contact and list calls, and the reply payload is a
                        // plain string.
                        return await rest.ConnessionePost(new DatiRecupero { email = email }, recoveryUsernameUrl, codiceStruttura, "").ConfigureAwait(true);
                    }

                    // Reached only when the recovery URL is present but strutturaPreferita is
                    // unset or blank. No request is sent in that case.
                    errorConnessione.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                    return errorConnessione;

                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorRecuperoUsername").ConfigureAwait(true);
                errorConnessione.errore = AlleLin.Models.ClasseVocabolario.Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Connessione GET per i dati del contatto Principale.
        /// </summary>
        public static async Task<Response<DatiUtenza>> DatiContattoPrincipale()
        {
            var errorConnessione = new Response<DatiUtenza>();
            errorConnessione.stato = "500";
            try
            {

                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // Both the InfoContattoPersonale URL and the facility code are required. If either
                // is blank, the method returns its 500 response without contacting the server.
                var urlInfoContattoPersonale = await SecureStorage.GetAsync("InfoContattoPersonale").ConfigureAwait(true);
                var identificativoStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                if (!string.IsNullOrWhiteSpace(urlInfoContattoPersonale))
                {
                    if (!string.IsNullOrWhiteSpace(identificativoStruttura))
                    {
                        // This is a GET, so the request type is object and no body is built. Only
                        // the URL and the facility code go to Rest.
                        var rest = new Rest<object, DatiUtenza>();
                        // The facility code sits in the same argument position as in the POST
                        // calls, followed by an empty string. The payload comes back typed as
                        // DatiUtenza.
                        var response = await rest.ConnessioneGet(urlInfoContattoPersonale, identificativoStruttura, "").ConfigureAwait(true);

                        // An empty or whitespace errore counts as success. Only then is the
                        // payload inspected, so a failed call leaves the shared medico flag as it
                        // was.
                        if (string.IsNullOrWhiteSpace(response.errore))
                        {
                            // medico is nullable, and a reply without it leaves the flag at
                            // whatever an earlier call set. Example: a first reply with medico =
                            // true and a second with medico absent leave IsEnableMedico at true.
                            if (response.data.medico != null)
                            {
                                // Writes the static IsEnableMedico flag as a side effect of
                                // fetching the main contact. The flag persists across calls, while
                                // the response itself is still returned unchanged.
                                BooleanDiControllo.IsEnableServizi.IsEnableMedico = response.data.medico.Value;
                            }
                        }
                        // Returned whether or not the call succeeded and whether or not the flag
                        // was touched, so the caller must still check errore before using data.
                        return response;
                    }

                    errorConnessione.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                    return errorConnessione;

                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorDatiContattoPrincipale").ConfigureAwait(true);
                errorConnessione.errore = AlleLin.Models.ClasseVocabolario.Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Connessione Get per la lista dei contatti chiamata:infoPersonali
        /// </summary>
        public static async Task<Response<ObservableCollection<DatiUtenza>>> ListaContatti()
        {
            var errorConnessione = new Response<ObservableCollection<DatiUtenza>>();
            errorConnessione.stato = "500";
            try
            {

                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // Fetches all contacts through the InfoPersonali endpoint with a GET scoped by the
                // facility code, in the same way DatiContattoPrincipale fetches a single one.
                var urlInfoPersonali = await SecureStorage.GetAsync("InfoPersonali").ConfigureAwait(true);
                var identificativoStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                if (!string.IsNullOrWhiteSpace(urlInfoPersonali))
                {
                    if (!string.IsNullOrWhiteSpace(identificativoStruttura))
                    {
                        // The payload is an ObservableCollection, which raises change
                        // notifications when items are added or removed, so a list bound to it
                        // refreshes as entries change.
                        var rest = new Rest<object, ObservableCollection<DatiUtenza>>();

                        // No post-processing happens here. Unlike DatiContattoPrincipale, this GET
                        // sets no shared flags and returns the Rest response directly.
                        return await rest.ConnessioneGet(urlInfoPersonali, identificativoStruttura, "").ConfigureAwait(true);
                    }

                    errorConnessione.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                    return errorConnessione;

                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorListaContatti").ConfigureAwait(true);
                errorConnessione.errore = AlleLin.Models.ClasseVocabolario.Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        #region ASL WELSANO
        /// <summary>
        /// Metodo rest per restituire la lista degli appuntamenti.
        /// </summary>
        /// <param name="utente">dati dell'user</param>
        public static async Task<Response<List<ResponseAppuntamentiPridaNex>>> ListaAppuntamentiPridaNex(DatiUtenza utente)
        {
            var errorConnessione = new Response<List<ResponseAppuntamentiPridaNex>>();
            errorConnessione.stato = "500";
            try
            {
                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                // All four appointment lists (ASL Welsano, ASL, Web Hospital, AOU) read the same
                // "appuntamenti" key. Which backend answers depends on what was stored under that
                // key, not on which method is called.
                var urlAppuntamenti = await SecureStorage.GetAsync("appuntamenti").ConfigureAwait(true);
                // The preferred facility code is required by every appointment call. A blank one
                // gives ErroreLetturaStrutturaPreferita even when the URL is present, and the URL
                // is still checked first.
                var identificativoStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                if (!string.IsNullOrWhiteSpace(urlAppuntamenti))
                {
                    if (!string.IsNullOrWhiteSpace(identificativoStruttura))
                    {
                        // The DatiUtenza passed in is posted whole as the body. The reply is
                        // deserialised into PridaNex appointment records, the type that
                        // annullaImpegnativaPridaNex and ScaricaIlCedolinoPridaNex take as input.
                        var rest = new Rest<DatiUtenza, List<ResponseAppuntamentiPridaNex>>();

                        // The fifth argument is null, as in the contact calls, and no final flag
                        // is passed. The CyriDex list differs by adding false as a sixth argument.
                        return await rest.ConnessionePost(utente, urlAppuntamenti, identificativoStruttura, "", null).ConfigureAwait(true);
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
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorListaAppuntamentiAslCid").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }
        /// <summary>
        /// metodo per la richiesta di cancellazione impegnativa
        /// </summary>
        public static async Task<Response<string>> annullaImpegnativaPridaNex(ResponseAppuntamentiPridaNex appuntamento, Utenza utente)
        {
            var errorConnessione = new Response<string>();
            errorConnessione.stato = "500";
            try
            {
                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                // Cancellation reads the annulla key. The four cancellation methods here all use
                // that key and build the same three-field body, differing only in the appointment
                // type they accept.
                var urlAnnullaImpegnativa = await SecureStorage.GetAsync("annulla").ConfigureAwait(true);
                var identificativoStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(urlAnnullaImpegnativa))
                {
                    if (!string.IsNullOrWhiteSpace(identificativoStruttura))
                    {
                        var rest = new Rest<DatiAppuntamentoForCodiceFiscale, string>();
                        // The body combines the appointment's date and impegnativa code with the
                        // fiscal code of the utente argument, not one taken from the appointment
                        // record. The caller must therefore pass the person the appointment
                        // belongs to.
                        DatiAppuntamentoForCodiceFiscale datiImpegnativa = new DatiAppuntamentoForCodiceFiscale();
                        datiImpegnativa.data = appuntamento.data;
                        datiImpegnativa.codiceFiscale = utente.codiceFiscale;
                        datiImpegnativa.codiceImpegnativa = appuntamento.codice_impegnativa;
                        // Posted with four arguments, the facility code third. The string payload
                        // of the reply is passed back untouched, so the cancellation outcome is
                        // whatever the server put there.
                        return await rest.ConnessionePost(datiImpegnativa, urlAnnullaImpegnativa, identificativoStruttura, "").ConfigureAwait(true);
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
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorannullaImpegnativaPridaNex").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }
        /// <summary>
        /// metodo per scaricare il cedolino di un appuntamento
        /// </summary>
        public static async Task<Response<bool>> ScaricaIlCedolinoPridaNex(ResponseAppuntamentiPridaNex appuntamento, Utenza assistito)
        {
            var errorConnessione = new Response<bool>();
            errorConnessione.stato = "500";
            try
            {
                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                // All receipt downloads share the "cedolino" key and the DatiCedolinoPridaNex
                // type.
                var urlScaricaCedolino = await SecureStorage.GetAsync("cedolino").ConfigureAwait(true);
                // Receipt download also needs the facility code. A blank value stops before
                // DownloadPdf is ever called, so no file is saved.
                var identificativoStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(urlScaricaCedolino))
                {
                    if (!string.IsNullOrWhiteSpace(identificativoStruttura))
                    {
                        var rest = new Rest<DatiCedolinoPridaNex, string>();
                        DatiCedolinoPridaNex datiImpegnativa = new DatiCedolinoPridaNex();
                        datiImpegnativa.contatto_principale = assistito.contattoPrincipale;
                        datiImpegnativa.codiceFiscale = assistito.codiceFiscale;
                        datiImpegnativa.codiceImpegnativa = appuntamento.codice_impegnativa;
                        // The URL is built by concatenation in the order codImpegnativa,
                        // isContatto, codiceFiscale, so the stored URL must have no query string
                        // of its own. Example: U with C, F and X gives
                        // U?codImpegnativa=C&isContatto=F&codiceFiscale=X. The ConnessioneGet task
                        // is handed to DownloadPdf.Salva without being awaited, and the bool
                        // Response comes from Salva, not from the GET.
                        return await DownloadPdf.Salva(rest.ConnessioneGet(urlScaricaCedolino + "?codImpegnativa=" + appuntamento.codice_impegnativa + "&isContatto=" + assistito.contattoPrincipale + "&codiceFiscale=" + assistito.codiceFiscale, identificativoStruttura, "")).ConfigureAwait(true);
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
            catch (System.Exception e)
            {
                // All four receipt methods report exceptions under the same errorScaricaIlCedolino
                // tag, and each returns the generic message with stato "500".
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorScaricaIlCedolino").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }
        #endregion

        #region ASL
        /// <summary>
        /// Metodo rest per restituire la lista degli appuntamenti.
        /// </summary>
        /// <param name="utente">dati dell'user</param>
        public static async Task<Response<List<ResponseAppuntamentiAsl>>> ListaAppuntamentiAsl(DatiUtenza utente)
        {
            var errorConnessione = new Response<List<ResponseAppuntamentiAsl>>();
            errorConnessione.stato = "500";
            try
            {
                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                // This method uses the same key and request shape as the Welsano list and differs
                // only in the response type it deserialises into.
                var urlAppuntamenti = await SecureStorage.GetAsync("appuntamenti").ConfigureAwait(true);
                // The facility code is read even though the list body is the DatiUtenza argument.
                // It travels as the third Rest argument, as in the other appointment calls.
                var identificativoStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                if (!string.IsNullOrWhiteSpace(urlAppuntamenti))
                {
                    if (!string.IsNullOrWhiteSpace(identificativoStruttura))
                    {
                        // Replies deserialise into ResponseAppuntamentiAsl records, the type that
                        // annullaImpegnativaASL and ScaricaIlCedolinoASL take as input.
                        var rest = new Rest<DatiUtenza, List<ResponseAppuntamentiAsl>>();

                        // Same five-argument POST as the PridaNex list. A server-side error comes
                        // back inside the returned response, not through errorConnessione.
                        return await rest.ConnessionePost(utente, urlAppuntamenti, identificativoStruttura, "", null).ConfigureAwait(true);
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
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorListaAppuntamentiAslCid").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }
        /// <summary>
        /// metodo per la richiesta di cancellazione impegnativa
        /// </summary>
        public static async Task<Response<string>> annullaImpegnativaASL(ResponseAppuntamentiAsl appuntamento, Utenza utente)
        {
            var errorConnessione = new Response<string>();
            errorConnessione.stato = "500";
            try
            {
                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                // Same annulla key and facility lookup as the other cancellation methods. The URL
                // is checked first and the facility code second.
                var urlAnnullaImpegnativa = await SecureStorage.GetAsync("annulla").ConfigureAwait(true);
                var identificativoStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(urlAnnullaImpegnativa))
                {
                    if (!string.IsNullOrWhiteSpace(identificativoStruttura))
                    {
                        var rest = new Rest<DatiAppuntamentoForCodiceFiscale, string>();
                        // Builds the same DatiAppuntamentoForCodiceFiscale body as the PridaNex
                        // version, reading data and codice_impegnativa from the ASL appointment
                        // type instead.
                        DatiAppuntamentoForCodiceFiscale datiImpegnativa = new DatiAppuntamentoForCodiceFiscale();
                        datiImpegnativa.data = appuntamento.data;
                        datiImpegnativa.codiceFiscale = utente.codiceFiscale;
                        datiImpegnativa.codiceImpegnativa = appuntamento.codice_impegnativa;
                        // The reply is a plain string returned as it is, with the facility code
                        // again passed as the third argument.
                        return await rest.ConnessionePost(datiImpegnativa, urlAnnullaImpegnativa, identificativoStruttura, "").ConfigureAwait(true);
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
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorannullaImpegnativaASL").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }
        /// <summary>
        /// metodo per scaricare il cedolino di un appuntamento
        /// </summary>
        public static async Task<Response<bool>> ScaricaIlCedolinoASL(ResponseAppuntamentiAsl appuntamento, Utenza assistito)
        {
            var errorConnessione = new Response<bool>();
            errorConnessione.stato = "500";
            try
            {
                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                // Reads the cedolino URL and the facility code in the same order as the PridaNex
                // receipt method. The two blank checks below follow the same precedence.
                var urlScaricaCedolino = await SecureStorage.GetAsync("cedolino").ConfigureAwait(true);
                var identificativoStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(urlScaricaCedolino))
                {
                    if (!string.IsNullOrWhiteSpace(identificativoStruttura))
                    {
                        // The ASL receipt reuses the Welsano body type. As in the Welsano
                        // method, the object is filled but only the query string is sent.
                        var rest = new Rest<DatiCedolinoPridaNex, string>();
                        DatiCedolinoPridaNex datiImpegnativa = new DatiCedolinoPridaNex();
                        datiImpegnativa.contatto_principale = assistito.contattoPrincipale;
                        datiImpegnativa.codiceFiscale = assistito.codiceFiscale;
                        datiImpegnativa.codiceImpegnativa = appuntamento.codice_impegnativa;
                        // Same query layout and DownloadPdf.Salva hand-off as the PridaNex
                        // receipt. Only the appointment type supplying codice_impegnativa differs.
                        return await DownloadPdf.Salva(rest.ConnessioneGet(urlScaricaCedolino + "?codImpegnativa=" + appuntamento.codice_impegnativa + "&isContatto=" + assistito.contattoPrincipale + "&codiceFiscale=" + assistito.codiceFiscale, identificativoStruttura, "")).ConfigureAwait(true);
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
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorScaricaIlCedolino").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }
        #endregion

        #region WEB HOSPITAL
        /// <summary>
        /// Metodo rest per restituire la lista degli appuntamenti.
        /// </summary>
        /// <param name="utente">dati dell'user</param>
        public static async Task<Response<List<ResponseAppuntamenti>>> ListaAppuntamenti(DatiUtenza utente)
        {
            var errorConnessione = new Response<List<ResponseAppuntamenti>>();
            errorConnessione.stato = "500";
            try
            {
                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                // The facility code read here is sent as the third Rest argument. If it is blank,
                // the method returns ErroreLetturaStrutturaPreferita without contacting the
                // server.
                var urlAppuntamenti = await SecureStorage.GetAsync("appuntamenti").ConfigureAwait(true);
                var identificativoStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                if (!string.IsNullOrWhiteSpace(urlAppuntamenti))
                {
                    if (!string.IsNullOrWhiteSpace(identificativoStruttura))
                    {
                        // Web Hospital replies deserialise into ResponseAppuntamenti, the
                        // unsuffixed type that annullaImpegnativa and ScaricaIlCedolino accept.
                        var rest = new Rest<DatiUtenza, List<ResponseAppuntamenti>>();

                        // The DatiUtenza argument is posted whole, with null as the fifth argument
                        // and no final flag.
                        return await rest.ConnessionePost(utente, urlAppuntamenti, identificativoStruttura, "", null).ConfigureAwait(true);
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
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorListaAppuntamentiWebHospital").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// metodo per la richiesta di cancellazione impegnativa
        /// </summary>
        public static async Task<Response<string>> annullaImpegnativa(ResponseAppuntamenti appuntamento, Utenza utente)
        {
            var errorConnessione = new Response<string>();
            errorConnessione.stato = "500";
            try
            {
                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                // Uses the shared annulla key. The body sent below has the same three fields as in
                // the other regions.
                var urlAnnullaImpegnativa = await SecureStorage.GetAsync("annulla").ConfigureAwait(true);
                var identificativoStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(urlAnnullaImpegnativa))
                {
                    if (!string.IsNullOrWhiteSpace(identificativoStruttura))
                    {
                        var rest = new Rest<DatiAppuntamentoForCodiceFiscale, string>();
                        DatiAppuntamentoForCodiceFiscale datiImpegnativa = new DatiAppuntamentoForCodiceFiscale();
                        // The date and impegnativa code come from the Web Hospital appointment,
                        // and the fiscal code from the Utenza argument.
                        datiImpegnativa.data = appuntamento.data;
                        datiImpegnativa.codiceFiscale = utente.codiceFiscale;
                        datiImpegnativa.codiceImpegnativa = appuntamento.codice_impegnativa;
                        // Four-argument POST with a string reply that is returned as the server
                        // sent it.
                        return await rest.ConnessionePost(datiImpegnativa, urlAnnullaImpegnativa, identificativoStruttura, "").ConfigureAwait(true);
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
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorannullaImpegnativa").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// metodo per scaricare il cedolino di un appuntamento
        /// </summary>
        public static async Task<Response<bool>> ScaricaIlCedolino(ResponseAppuntamenti appuntamento, Utenza assistito)
        {
            var errorConnessione = new Response<bool>();
            errorConnessione.stato = "500";
            try
            {
                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                // Same cedolino key and facility lookup as the other receipt methods. Neither
                // value is cached between calls, so each download reads storage again.
                var urlScaricaCedolino = await SecureStorage.GetAsync("cedolino").ConfigureAwait(true);
                var identificativoStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(urlScaricaCedolino))
                {
                    if (!string.IsNullOrWhiteSpace(identificativoStruttura))
                    {
                        var rest = new Rest<DatiCedolinoPridaNex, string>();
                        DatiCedolinoPridaNex datiImpegnativa = new DatiCedolinoPridaNex();
                        datiImpegnativa.contatto_principale = assistito.contattoPrincipale;
                        datiImpegnativa.codiceFiscale = assistito.codiceFiscale;
                        datiImpegnativa.codiceImpegnativa = appuntamento.codice_impegnativa;
                        // Same three-parameter query and DownloadPdf.Salva hand-off as the other
                        // regions, with codice_impegnativa taken from ResponseAppuntamenti.
                        return await DownloadPdf.Salva(rest.ConnessioneGet(urlScaricaCedolino + "?codImpegnativa=" + appuntamento.codice_impegnativa + "&isContatto=" + assistito.contattoPrincipale + "&codiceFiscale=" + assistito.codiceFiscale, identificativoStruttura, "")).ConfigureAwait(true);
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
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorScaricaIlCedolino").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }
        #endregion

        #region AOU CYRIDEX
        /// <summary>
        /// Metodo rest per restituire la lista degli appuntamenti AOU.
        /// </summary>
        /// <param name="utente">dati dell'user</param>
        public static async Task<Response<List<ResponseAppuntamentiCyriDex>>> ListaAppuntamentiCyriDex(DatiUtenza utente)
        {
            var errorConnessione = new Response<List<ResponseAppuntamentiCyriDex>>();
            errorConnessione.stato = "500";
            try
            {
                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                // The URL comes from the same storage entry as the other lists. The request below
                // differs only in its final argument and response type.
                var urlAppuntamenti = await SecureStorage.GetAsync("appuntamenti").ConfigureAwait(true);
                var identificativoStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                if (!string.IsNullOrWhiteSpace(urlAppuntamenti))
                {
                    if (!string.IsNullOrWhiteSpace(identificativoStruttura))
                    {
                        // CyriDex replies deserialise into ResponseAppuntamentiCyriDex. That type
                        // feeds cancellation, receipt download and both availability searches
                        // below.
                        var rest = new Rest<DatiUtenza, List<ResponseAppuntamentiCyriDex>>();

                        // Passes false as a sixth argument. Of the CyriDex calls, the list, both
                        // availability searches and the confirmation pass false, while
                        // cancellation and receipt download do not.
                        return await rest.ConnessionePost(utente, urlAppuntamenti, identificativoStruttura, "", null, false).ConfigureAwait(true);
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
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorListaAppuntamentiWebHospital").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// metodo per la richiesta di cancellazione impegnativa
        /// </summary>
        public static async Task<Response<string>> annullaImpegnativaCyriDex(ResponseAppuntamentiCyriDex appuntamento, Utenza utente)
        {
            var errorConnessione = new Response<string>();
            errorConnessione.stato = "500";
            try
            {
                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                // Same annulla key and blank-value checks as the other regions, URL first and
                // facility code second.
                var urlAnnullaImpegnativa = await SecureStorage.GetAsync("annulla").ConfigureAwait(true);
                var identificativoStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(urlAnnullaImpegnativa))
                {
                    if (!string.IsNullOrWhiteSpace(identificativoStruttura))
                    {
                        var rest = new Rest<DatiAppuntamentoForCodiceFiscale, string>();
                        // The body is filled from the CyriDex appointment's data and
                        // codice_impegnativa plus the Utenza fiscal code, as in the other
                        // cancellation methods.
                        DatiAppuntamentoForCodiceFiscale datiImpegnativa = new DatiAppuntamentoForCodiceFiscale();
                        datiImpegnativa.data = appuntamento.data;
                        datiImpegnativa.codiceFiscale = utente.codiceFiscale;
                        datiImpegnativa.codiceImpegnativa = appuntamento.codice_impegnativa;
                        // Four-argument POST with no false flag, unlike the other CyriDex POSTs.
                        return await rest.ConnessionePost(datiImpegnativa, urlAnnullaImpegnativa, identificativoStruttura, "").ConfigureAwait(true);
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
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorannullaImpegnativaCyriDex").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// metodo per scaricare il cedolino di un appuntamento
        /// </summary>
        public static async Task<Response<bool>> ScaricaIlCedolinoCyriDex(ResponseAppuntamentiCyriDex appuntamento, Utenza assistito)
        {
            var errorConnessione = new Response<bool>();
            errorConnessione.stato = "500";
            try
            {
                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                // Reads the same cedolino key as the other regions, with the same
                // URL-then-facility check order.
                var urlScaricaCedolino = await SecureStorage.GetAsync("cedolino").ConfigureAwait(true);
                var identificativoStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(urlScaricaCedolino))
                {
                    if (!string.IsNullOrWhiteSpace(identificativoStruttura))
                    {
                        var rest = new Rest<DatiCedolinoPridaNex, string>();
                        DatiCedolinoPridaNex datiImpegnativa = new DatiCedolinoPridaNex();
                        datiImpegnativa.contatto_principale = assistito.contattoPrincipale;
                        datiImpegnativa.codiceFiscale = assistito.codiceFiscale;
                        datiImpegnativa.codiceImpegnativa = appuntamento.codice_impegnativa;
                        // Builds the same query string from the CyriDex appointment's
                        // codice_impegnativa and the assisted person's flag and fiscal code, then
                        // lets DownloadPdf.Salva produce the bool result.
                        return await DownloadPdf.Salva(rest.ConnessioneGet(urlScaricaCedolino + "?codImpegnativa=" + appuntamento.codice_impegnativa + "&isContatto=" + assistito.contattoPrincipale + "&codiceFiscale=" + assistito.codiceFiscale, identificativoStruttura, "")).ConfigureAwait(true);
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
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorScaricaIlCedolino").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Metodo per la richiesta della prossima disponibilita per il singolo utente.
        /// </summary>
        public static async Task<Response<List<ResponsePrimaDisponibilitaFennoDex>>> RicercaPimaDisponibilitaSpostamentoCyriDex(ResponseAppuntamentiCyriDex prestazione, Utenza assistito)
        {
            var errorConnessione = new Response<List<ResponsePrimaDisponibilitaFennoDex>>();
            errorConnessione.stato = "500";
            try
            {
                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                // Both availability searches read the primaDisponibilita key. This one starts from
                // the existing appointment's clinic and booking date.
                var urlRicercaDisponibilita = await SecureStorage.GetAsync("primaDisponibilita").ConfigureAwait(true);
                var identificativoStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                if (!string.IsNullOrWhiteSpace(urlRicercaDisponibilita))
                {
                    if (!string.IsNullOrWhiteSpace(identificativoStruttura))
                    {
                        var rest = new Rest<DatiPrimaDispForAppuntamenti, List<ResponsePrimaDisponibilitaFennoDex>>();
                        // The search body is built from the current appointment and the assisted
                        // person. identificativoAmbulatorioNew is not assigned here, unlike in the
                        // follow-up search.
                        DatiPrimaDispForAppuntamenti datiSpostamento = new DatiPrimaDispForAppuntamenti();
                        datiSpostamento.codiceFiscale = assistito.codiceFiscale;
                        datiSpostamento.identificativoAmbulatorio = prestazione.id_ambulatorio;
                        // Uses data_prenotazione as the search date, so the lookup begins from the
                        // date already on the appointment rather than a caller-chosen one.
                        datiSpostamento.dataRicerca = prestazione.data_prenotazione;
                        // The fourth argument carries the assisted person's mobile number where
                        // most calls here pass an empty string, and false is passed last. The
                        // reply is a list of FennoDex first-availability entries.
                        return await rest.ConnessionePost(datiSpostamento, urlRicercaDisponibilita, identificativoStruttura, assistito.numeroCellulare, null, false);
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
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorRicercaPimaDisponibilitaSpostamento").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// Metodo per la richiesta della prossima disponibilità per il singolo utente.
        /// </summary>
        public static async Task<Response<List<ResponsePrimaDisponibilitaFennoDex>>> ProssimaDisponibilitaSpostamentoCyriDex(ResponseAppuntamentiCyriDex appuntamentoOld, ResponseSpostamentoPrimaDispCyriDex appuntamentoNew, Utenza assistito, string dataRicerca = "")
        {
            var errorConnessione = new Response<List<ResponsePrimaDisponibilitaFennoDex>>();
            errorConnessione.stato = "500";
            try
            {
                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                // Same primaDisponibilita endpoint and facility lookup as the first search. The
                // two methods differ only in the body they send.
                var urlRicercaDisponibilita = await SecureStorage.GetAsync("primaDisponibilita").ConfigureAwait(true);
                var identificativoStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                if (!string.IsNullOrWhiteSpace(urlRicercaDisponibilita))
                {
                    if (!string.IsNullOrWhiteSpace(identificativoStruttura))
                    {
                        var rest = new Rest<DatiPrimaDispForAppuntamenti, List<ResponsePrimaDisponibilitaFennoDex>>();
                        DatiPrimaDispForAppuntamenti datiSpostamento = new DatiPrimaDispForAppuntamenti();
                        datiSpostamento.codiceFiscale = assistito.codiceFiscale;
                        datiSpostamento.identificativoAmbulatorio = appuntamentoOld.id_ambulatorio;
                        // dataRicerca comes from the caller instead of the appointment. With the
                        // default argument, the empty string is sent as it is and is not replaced
                        // by the booking date.
                        datiSpostamento.dataRicerca = dataRicerca;
                        // The new clinic id is taken from appuntamentoNew and sent with the old
                        // appointment's id_ambulatorio, so the body names both clinics.
                        datiSpostamento.identificativoAmbulatorioNew = appuntamentoNew.identificativoAmbulatorioNew;
                        // Same call shape as the first search: mobile number fourth, null fifth,
                        // false last, with a FennoDex availability list in reply.
                        return await rest.ConnessionePost(datiSpostamento, urlRicercaDisponibilita, identificativoStruttura, assistito.numeroCellulare, null, false);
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
            catch (System.Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorProssimaDisponibilitaSpostamento").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        /// <summary>
        /// metodo per confermare la modifica della prima disponibilità 
        /// </summary>
        /// <returns> esito della modifica</returns>
        public static async Task<Response<string>> ConfermaSpostamentoCyriDex(ResponseAppuntamentiCyriDex appuntamentoOld, ResponseSpostamentoPrimaDispCyriDex appuntamentoNew, Utenza assistito)
        {
            var errorConnessione = new Response<string>();
            errorConnessione.stato = "500";
            try
            {
                var connessione = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione)
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }
                // Confirmation reads its own confermaspostamento key, separate from the
                // primaDisponibilita endpoint used by the two searches.
                var urlConfermaSpostamento = await SecureStorage.GetAsync("confermaspostamento").ConfigureAwait(true);
                var identificativoStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                if (!string.IsNullOrWhiteSpace(urlConfermaSpostamento))
                {
                    if (!string.IsNullOrWhiteSpace(identificativoStruttura))
                    {
                        var rest = new Rest<DatiSpostamento, string>();
                        // The DatiSpostamento body pairs the old clinic from the current
                        // appointment with the new clinic from appuntamentoNew. appuntamentoNew
                        // must already hold both the new clinic id and the chosen slot id.
                        DatiSpostamento datiSpostamento = new DatiSpostamento();
                        datiSpostamento.codiceFiscale = assistito.codiceFiscale;
                        datiSpostamento.identificativoAmbulatorio = appuntamentoOld.id_ambulatorio;
                        datiSpostamento.identificativoAmbulatorioNew = appuntamentoNew.identificativoAmbulatorioNew;
                        // codRichiesta is filled from identificativoPrimaDispNew, which identifies
                        // the selected availability slot to the server.
                        datiSpostamento.codRichiesta = appuntamentoNew.identificativoPrimaDispNew;
                        // Here the mobile number comes from appuntamentoNew.cellulare rather than
                        // from assistito as in the searches. The string reply, which carries the
                        // outcome of the move, is returned unchanged.
                        return await rest.ConnessionePost(datiSpostamento, urlConfermaSpostamento, identificativoStruttura, appuntamentoNew.cellulare, null, false);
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
            catch (System.Exception e)
            {
                // An exception in any step, including the request itself, is shown under this tag,
                // and the caller gets stato "500" with the generic error message.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorconfermaSpostamentoCyriDex").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }
        #endregion
    }
}
