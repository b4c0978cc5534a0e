/*
 * Talks to a remote backend for login routes, facility changes, registration and registration
 * lookups, and hands each result back as a Response whose stato and errore tell the caller what
 * happened. Each request method first checks connectivity. Those returning a Response answer an
 * offline device with stato "503" and the connection message; a missing endpoint or a thrown
 * exception keeps the preset "500" with a Vocabolario message. Apart from the token and route-list
 * addresses, endpoint URLs are not built here: prelevaRotteLogin and prelevaRotteStruttura fetch
 * key/URL dictionaries and store each pair in SecureStorage, and the other methods read their URL
 * back by key. RecezioneTokenWsO2 stores the gateway token and then loads the login routes itself,
 * and the static rotte flag tells ControlloConnessionePopUp whether a route load has already
 * started.
 */
namespace AlleLin.Services
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using AlleLin.Models;
    using AlleLin.Models.ClasseVocabolario;
    using AlleLin.Models.ResponseConnessioni;
    using AlleLin.Models.StruttureResources;
    using AlleLin.Models.Utenze;
    using AlleLin.StringResources;
    using Xamarin.Essentials;

    public static partial class Connessioni
    {
        /// <summary>
        /// Set to true as soon as prelevaRotteLogin starts, and back to false only when that method
        /// finds no internet. ControlloConnessionePopUp keeps calling prelevaRotteLogin while this
        /// is false and the device is online.
        /// </summary>
        private static bool rotte = false;
        public static int primoAvvioLogin = 0;

        // ### Controllo connnessione

        public static async Task<Response<ResponseWsO2>> RecezioneTokenWsO2()
        {
            // The preset "500" is what the bad-URL and exception branches return; only the offline
            // branch replaces it, with "503".
            Response<ResponseWsO2> errorConnessione = new Response<ResponseWsO2>();
            errorConnessione.stato = "500";
            try
            {
                // ConfigureAwait(true) resumes on the captured context, exactly as a plain await
                // would; every await in this class uses it.
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                string url = AppResources.ProtocolloWsO2 + "://" + AppResources.HostWsO2 + "/token";
                if (!string.IsNullOrWhiteSpace(url))
                {
                    Dictionary<string, string> body = new Dictionary<string, string>();
                    // The body carries only grant_type client_credentials, the OAuth 2.0
                    // client-credentials grant, so no user credentials go into this request.
                    body.Add("grant_type", "client_credentials");
                    Rest<Dictionary<string, string>, ResponseWsO2> rest = new Rest<Dictionary<string, string>, ResponseWsO2>();
                    var response = await rest.ConnessionePostEndoced(body, url).ConfigureAwait(true);
                    // Success is judged by an empty errore, not by stato. The token is stored with
                    // the "Bearer " prefix, so the stored value already has the HTTP Authorization
                    // bearer form.
                    if (string.IsNullOrWhiteSpace(response.errore))
                    {
                        // Salvataggio token acceso per WsO2
                        await SecureStorage.SetAsync("access_token_WsO2", "Bearer " + response.data.access_token).ConfigureAwait(true);
                        // The token is written before prelevaRotteLogin runs, and that method
                        // reads it back before its RemoveAll and rewrites it, so the token
                        // survives the wipe.
                        await prelevaRotteLogin().ConfigureAwait(true);
                    }
                    else if (AppResources.WsO2Boolean == "false")
                    {
                        // When the token request failed but WsO2Boolean is exactly "false", routes
                        // still load, because in that mode the route URL uses Protocollo and Host
                        // directly. In gateway mode a failed token means no route load from here.
                        await prelevaRotteLogin().ConfigureAwait(true);
                    }

                    // The Rest response is returned unchanged, whether it succeeded or failed; the
                    // bool that prelevaRotteLogin returns is ignored.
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
                // As in the error branch above, direct mode still loads routes when the token
                // request throws, so route loading does not depend on the gateway there.
                if (AppResources.WsO2Boolean == "false")
                {
                    await prelevaRotteLogin().ConfigureAwait(true);
                }

                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorResponseWsO2").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        private static async Task<bool> ControlloConnessione()
        {
            try
            {
                // Only NetworkAccess.Internet counts as online; ConstrainedInternet, Local, None
                // and Unknown all make this return false.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // If reading the connectivity state throws, the message is shown and the device is
                // treated as offline.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "ControlloConnessione").ConfigureAwait(true);
                return false;
            }
        }

        /// <summary>
        /// async void is the shape a ConnectivityChanged handler needs; whoever raises the event
        /// does not await it.
        /// </summary>
        public static async void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            try
            {
                var access = e.NetworkAccess;
                var profiles = e.ConnectionProfiles;
                // ControlloConnessionePopUp is async void and not awaited, so this try only
                // catches what it throws before its first await.
                ControlloConnessionePopUp();
            }
            catch (Exception exceptionCon)
            {
                await DisplayAlertStatic.DisplayAllertCatch(exceptionCon.Message, "Connectivity_ConnectivityChanged").ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Trace: online with rotte false, one prelevaRotteLogin call sets rotte to true and the
        /// loop ends. If that call found no internet, rotte is false again, but the offline check
        /// ends the loop and the alert below shows. If rotte is already true, no load starts at
        /// all.
        /// </summary>
        public static async void ControlloConnessionePopUp()
        {
            while (Connectivity.NetworkAccess == NetworkAccess.Internet && rotte == false)
            {
                await prelevaRotteLogin().ConfigureAwait(true);
            }

            // The alert appears only when the device is offline at the end; a successful route
            // load shows no message.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await DisplayAlertStatic.DisplayAllertMessage(Vocabolario.MessaggioConnessione).ConfigureAwait(true);
            }
        }

        public static async Task<bool> prelevaRotteLogin()
        {
            try
            {
                Response<Dictionary<string, string>> responseRotteLogin = new Response<Dictionary<string, string>>();
                // The flag is raised before anything is awaited, so a ControlloConnessionePopUp
                // that checks it meanwhile does not start a second load.
                rotte = true;

                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    // Offline resets the flag, so the next connectivity change tries the route
                    // load again.
                    rotte = false;
                    return false;
                }

                // These six values must be read before the RemoveAll below, because it is the
                // only copy they have; reordering these reads after the wipe would log the user
                // out and drop the gateway token.
                string username = await SecureStorage.GetAsync("username").ConfigureAwait(true);
                string password = await SecureStorage.GetAsync("password").ConfigureAwait(true);
                string smartLogin = await SecureStorage.GetAsync("SmartLogin").ConfigureAwait(true);
                string access_token_WsO2 = await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true);
                string mailPin = await SecureStorage.GetAsync("mailPasswordSmarrita").ConfigureAwait(true);
                string strutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                // RemoveAll wipes every stored key, including the service addresses saved by
                // earlier route loads; only the six values read just above are written back, and
                // only when non-blank, so any other stored value is lost until the route responses
                // below store it again.
                SecureStorage.RemoveAll();

                // Each value is restored only if non-blank, so a key that held an empty or
                // whitespace string before the wipe is gone afterwards.
                if (!string.IsNullOrWhiteSpace(username))
                {
                    await SecureStorage.SetAsync("username", username).ConfigureAwait(true);
                }

                if (!string.IsNullOrWhiteSpace(password))
                {
                    await SecureStorage.SetAsync("password", password).ConfigureAwait(true);
                }

                if (!string.IsNullOrWhiteSpace(smartLogin))
                {
                    await SecureStorage.SetAsync("SmartLogin", smartLogin).ConfigureAwait(true);
                }

                if (!string.IsNullOrWhiteSpace(access_token_WsO2))
                {
                    // RecezioneTokenWsO2 stores this token just before calling here, so this
                    // restore is what keeps it.
                    await SecureStorage.SetAsync("access_token_WsO2", access_token_WsO2).ConfigureAwait(true);
                }

                if (!string.IsNullOrWhiteSpace(mailPin))
                {
                    await SecureStorage.SetAsync("mailPasswordSmarrita", mailPin).ConfigureAwait(true);
                }

                if (!string.IsNullOrWhiteSpace(strutturaPreferita))
                {
                    await SecureStorage.SetAsync("strutturaPreferita", strutturaPreferita).ConfigureAwait(true);
                }

                // The inner try keeps failures of the route request apart from failures while
                // reading, wiping or restoring storage, which reach the outer catch with a
                // different alert tag.
                try
                {
                    Rest<object, Dictionary<string, string>> rest = new Rest<object, Dictionary<string, string>>();
                    string id = string.Empty;
                    // The comparisons are exact ordinal string equality: WsO2Boolean "False" or
                    // "FALSE" does not match and takes the gateway path. Both gateway paths add
                    // "/1.0.0" between the context and "/api/"; WsO2_key_local "true" picks
                    // ContestoWsO2_local over ContestoWsO2.
                    if (AppResources.WsO2Boolean == "false")
                    {
                        id = AppResources.Protocollo + "://" + AppResources.Host + "/api/" + AppResources.ApiVersion + "/appecupt/urlserviziapp/urlstandard";
                    }
                    else
                    {
                        if (AppResources.WsO2_key_local == "true")
                        {
                            id = AppResources.ProtocolloWsO2 + "://" + AppResources.HostWsO2 + "/" + AppResources.ContestoWsO2_local + "/1.0.0/api/" + AppResources.ApiVersion + "/appecupt/urlserviziapp/urlstandard";
                        }
                        else
                        {
                            id = AppResources.ProtocolloWsO2 + "://" + AppResources.HostWsO2 + "/" + AppResources.ContestoWsO2 + "/1.0.0/api/" + AppResources.ApiVersion + "/appecupt/urlserviziapp/urlstandard";
                        }
                    }

                    // A response with null data makes the foreach below throw, which lands in the
                    // inner catch and returns false.
                    responseRotteLogin = await rest.ConnessioneGet(id, "", "").ConfigureAwait(true);
                    // Each key/value pair becomes its own SecureStorage entry. These loops are the
                    // only writers in this class of the endpoint keys the other methods read, such
                    // as "listastrutture" or "verificaTS", so those methods answer
                    // ErroreLetturaUrl until routes have been stored.
                    foreach (string key in responseRotteLogin.data.Keys)
                    {
                        await SecureStorage.SetAsync(key, responseRotteLogin.data[key]).ConfigureAwait(true);
                    }

                    // The shared static facility list is refilled right after the routes are
                    // stored, while the new keys are in SecureStorage.
                    StruttureResources.ListaStrutture = await StruttureResources.RiempiListaStrutture().ConfigureAwait(true);
                    if (StruttureResources.ListaStrutture.Count < 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    // rotte stays true on this path, so a ControlloConnessionePopUp loop stops
                    // instead of retrying a failing request.
                    await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorPrelevoRotteLogin_Get").ConfigureAwait(true);
                    return false;
                }
            }
            catch (Exception e)
            {
                // Reached when reading, wiping or restoring storage throws; rotte also stays true
                // here, and some of the six values may not have been written back.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorPrelevoRotteLogin_RemoveAll").ConfigureAwait(true);
                return false;
            }
        }

        /// <summary>
        /// Loads the routes for the preferred facility. There is no RemoveAll here, so returned
        /// keys overwrite existing entries and every other key keeps its value; the rotte flag is
        /// not touched.
        /// </summary>
        public static async Task<bool> prelevaRotteStruttura()
        {
            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    return false;
                }

                Rest<object, Dictionary<string, string>> rest = new Rest<object, Dictionary<string, string>>();
                string url = string.Empty;

                // The same three-way choice as in prelevaRotteLogin, but the path ends at
                // "urlserviziapp/" without the "urlstandard" segment.
                if (AppResources.WsO2Boolean == "false")
                {
                    url = AppResources.Protocollo + "://" + AppResources.Host + "/api/" + AppResources.ApiVersion + "/appecupt/urlserviziapp/";
                }
                else
                {
                    if (AppResources.WsO2_key_local == "true")
                    {
                        url = AppResources.ProtocolloWsO2 + "://" + AppResources.HostWsO2 + "/" + AppResources.ContestoWsO2_local + "/1.0.0/api/" + AppResources.ApiVersion + "/appecupt/urlserviziapp/";
                    }
                    else
                    {
                        url = AppResources.ProtocolloWsO2 + "://" + AppResources.HostWsO2 + "/" + AppResources.ContestoWsO2 + "/1.0.0/api/" + AppResources.ApiVersion + "/appecupt/urlserviziapp/";
                    }
                }
                // The stored strutturaPreferita is passed as the second argument; GetAsync gives
                // null when that key was never set.
                var response = await rest.ConnessioneGet(url, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true), "").ConfigureAwait(true);

                // Null data makes this loop throw, and the catch returns false.
                foreach (string key in response.data.Keys)
                {
                    await SecureStorage.SetAsync(key, response.data[key]).ConfigureAwait(true);
                }

                // true means the request and all writes finished; the number of keys returned is
                // not checked.
                return true;
            }
            catch (Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorPrelevoRotteStruttura_get").ConfigureAwait(true);
                return false;
            }
        }

        // ------- CambioStruttura --------
        public static async Task<Response<ResponseCambiaStruttura>> CambioStruttura(string codStruttura)
        {
            // Read before any change, so the previous code can be sent back if the new login
            // fails.
            string codiceStrutturaAttuale = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

            Response<ResponseCambiaStruttura> errorConnessione = new Response<ResponseCambiaStruttura>();
            // data is created up front so every return path can set login and popupAsl without a
            // null check.
            errorConnessione.data = new ResponseCambiaStruttura();
            // stato is never changed on the success path, so it still reads "500" there; callers
            // must go by errore.
            errorConnessione.stato = "500";

            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // se e stato scelto un nuovo codice struttura, quello vecchio viene prelevato dalle preferenze dell'app
                string urlcambiaStrutturaPreferita = await SecureStorage.GetAsync("cambiaStrutturaPreferita").ConfigureAwait(true);
                // The change endpoint comes from the key "cambiaStrutturaPreferita", which a route
                // load must have stored.
                if (!string.IsNullOrWhiteSpace(urlcambiaStrutturaPreferita))
                {
                    Rest<object, bool?> rest = new Rest<object, bool?>();
                    // The new facility code goes to the server, which answers with a bool?.
                    var response = await rest.ConnessioneGet(urlcambiaStrutturaPreferita, codStruttura, "").ConfigureAwait(true);
                    if (string.IsNullOrWhiteSpace(response.errore))
                    {
                        // Only a true answer leads to the new login. A false answer with no errore
                        // returns errorConnessione as preset: stato "500", errore unset, and data
                        // fields as the constructor left them.
                        if (response.data.Value)
                        {
                            string username = await SecureStorage.GetAsync("username").ConfigureAwait(true);
                            string pssw = await SecureStorage.GetAsync("password").ConfigureAwait(true);

                            // Logs in again through Login with the username and password in
                            // SecureStorage.
                            Response<ResponseLogin> responseLogin = await Login(username, pssw).ConfigureAwait(true);

                            // Trace of a failed login: the old code is sent back. If that rollback
                            // succeeds, the login's errore is returned with stato "500". If it
                            // fails, the check below replaces errore and stato with the
                            // rollback's.
                            if (!string.IsNullOrWhiteSpace(responseLogin.errore))
                            {
                                // cambio il codice con quello vecchio
                                response = await rest.ConnessioneGet(urlcambiaStrutturaPreferita, codiceStrutturaAttuale, "").ConfigureAwait(true);
                                errorConnessione.errore = responseLogin.errore;
                            }
                            else
                            {
                                // loginStrutturaBool true gives popupAsl true and login false; any
                                // other value gives popupAsl false and login true. errore is set
                                // to empty in both cases.
                                if (responseLogin.data.loginStrutturaBool == true)
                                {
                                    errorConnessione.errore = string.Empty;
                                    errorConnessione.data.popupAsl = true;
                                    errorConnessione.data.login = false;
                                }
                                else
                                {
                                    errorConnessione.errore = string.Empty;
                                    errorConnessione.data.popupAsl = false;
                                    errorConnessione.data.login = true;
                                }
                            }
                        }
                    }

                    // response is now either the change reply or the rollback reply. Any request
                    // error on it overrides errore and stato and forces login to false.
                    if (!string.IsNullOrWhiteSpace(response.errore))
                    {
                        errorConnessione.errore = response.errore;
                        errorConnessione.stato = response.stato;
                        errorConnessione.data.login = false;
                    }

                    return errorConnessione;
                }
                else
                {
                    // Without a stored change URL the method stops here: stato "500",
                    // ErroreLetturaUrl and login false.
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data.login = false;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorCambioStruttura").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data.login = false;
                return errorConnessione;
            }
        }

        // ------- Registrazione --------

        public static async Task<Response<DatiUtenza>> ConvertiCodiceFiscale(DatiUtenza user, bool registrazione)
        {
            Response<DatiUtenza> errorConnessione = new Response<DatiUtenza>();
            errorConnessione.stato = "500";
            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // The endpoint key is all lower case; SecureStorage keys are matched exactly.
                string url = await SecureStorage.GetAsync("converticodicefiscale").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    Dictionary<string, object> query = new Dictionary<string, object>();
                    // scenario 0 marks a registration and 1 any other use; it travels in the query
                    // dictionary, and the user object is the POST body.
                    if (registrazione)
                    {
                        query.Add("scenario", 0);
                    }
                    else
                    {
                        query.Add("scenario", 1);
                    }

                    Rest<DatiUtenza, DatiUtenza> rest = new Rest<DatiUtenza, DatiUtenza>();
                    // The Rest response is returned as is, so its stato replaces the preset "500".
                    return await rest.ConnessionePost(user, url, string.Empty, null, query, true).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorConvertiCodiceFiscale").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        public static async Task<Response<DatiUtenza>> Registrazione(DatiUtenza user, int step)
        {
            Response<DatiUtenza> errorConnessione = new Response<DatiUtenza>();
            errorConnessione.stato = "500";
            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                string url = string.Empty;
                // The step picks only the URL: 1 reads "registrazioneStep1", 2 reads
                // "registrazioneStep2", and 3 reads "Registrazione" with a capital R.
                switch (step)
                {
                    case 1:
                        url = await SecureStorage.GetAsync("registrazioneStep1").ConfigureAwait(true);
                        break;
                    case 2:
                        url = await SecureStorage.GetAsync("registrazioneStep2").ConfigureAwait(true);
                        break;
                    case 3:
                        url = await SecureStorage.GetAsync("Registrazione").ConfigureAwait(true);
                        break;
                    default:
                        // Any other step, e.g. 0 or 4, leaves url empty. A console message appears
                        // only when Sviluppo is exactly "true", and the method then returns
                        // ErroreLetturaUrl with stato "500".
                        if (AppResources.Sviluppo == "true")
                        {
                            System.Console.WriteLine(Vocabolario.StepNonValido);
                        }

                        break;
                }

                if (!string.IsNullOrWhiteSpace(url))
                {
                    Rest<DatiUtenza, DatiUtenza> rest = new Rest<DatiUtenza, DatiUtenza>();
                    // The same DatiUtenza is posted at every step; only the endpoint changes.
                    return await rest.ConnessionePost(user, url, string.Empty).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorRegistrazione").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        // ------- Strumenti registrazione --------
        public static async Task<Response<List<ResponseProvincie>>> ListaProvince()
        {
            // Follows the same pattern as the lookups below: preset "500", "503" when offline, URL
            // by key, and the GET response returned unchanged.
            Response<List<ResponseProvincie>> errorConnessione = new Response<List<ResponseProvincie>>();
            errorConnessione.stato = "500";
            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // The key is "ListaProvince", with a capital L, unlike the lower-case keys used
                // elsewhere.
                string url = await SecureStorage.GetAsync("ListaProvince").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    Rest<object, List<ResponseProvincie>> rest = new Rest<object, List<ResponseProvincie>>();
                    return await rest.ConnessioneGet(url).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorListaProvince").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        public static async Task<Response<List<ResponseStatoCivile>>> ListaStatiCivili()
        {
            Response<List<ResponseStatoCivile>> errorConnessione = new Response<List<ResponseStatoCivile>>();
            errorConnessione.stato = "500";
            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // The key is the singular "ListaStatoCivile", not the method's plural name.
                string url = await SecureStorage.GetAsync("ListaStatoCivile").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    Rest<object, List<ResponseStatoCivile>> rest = new Rest<object, List<ResponseStatoCivile>>();
                    return await rest.ConnessioneGet(url).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorListaStatiCivili").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        public static async Task<Response<List<ResponseNazione>>> ListaNazioniCittadinanza()
        {
            Response<List<ResponseNazione>> errorConnessione = new Response<List<ResponseNazione>>();
            errorConnessione.stato = "500";
            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // The key is "listaNazioni"; the result is returned without being stored or
                // cached.
                string url = await SecureStorage.GetAsync("listaNazioni").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    Rest<object, List<ResponseNazione>> rest = new Rest<object, List<ResponseNazione>>();
                    return await rest.ConnessioneGet(url).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                // This alert tag is the same as ListaStatiCivili's, so a log line with it can come
                // from either method.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorListaStatiCivili").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        public static async Task<Response<List<ResponseStrutture>>> ListaStrutture()
        {
            Response<List<ResponseStrutture>> errorConnessione = new Response<List<ResponseStrutture>>();
            errorConnessione.stato = "500";
            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // The key is "listastrutture". The list is returned to the caller only;
                // StruttureResources.ListaStrutture is not updated by this method.
                string url = await SecureStorage.GetAsync("listastrutture").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    Rest<object, List<ResponseStrutture>> rest = new Rest<object, List<ResponseStrutture>>();
                    return await rest.ConnessioneGet(url).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorListaStrutture").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }

        public static async Task<Response<bool?>> VerificaTS()
        {
            Response<bool?> errorConnessione = new Response<bool?>();
            errorConnessione.stato = "500";
            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // The endpoint answers with a bool?, so a successful call can carry true, false or
                // null in data.
                string url = await SecureStorage.GetAsync("verificaTS").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    Rest<object, bool?> rest = new Rest<object, bool?>();
                    return await rest.ConnessioneGet(url).ConfigureAwait(true);
                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    return errorConnessione;
                }
            }
            catch (Exception e)
            {
                // VerificaTS also uses the "errorListaStatiCivili" tag, so that tag alone can
                // point at three different methods.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorListaStatiCivili").ConfigureAwait(true);
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                return errorConnessione;
            }
        }
    }
}
