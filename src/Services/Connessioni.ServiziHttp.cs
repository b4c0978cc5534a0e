/*
 * Sends the app's requests to its backend services and turns the replies into Response<T> objects
 * for the pages. Most public methods follow one path. ControlloConnessione gates the call, and
 * Informazioni supplies the client, app, OS and device identifiers. A guard checks those values
 * and the caller's arguments, then an ExpandoObject payload is filled and posted through
 * CallServicePost, and the returned text is deserialized with null values ignored. Offline calls
 * get stato "503"; failed guards and caught exceptions get "500". Exceptions are also shown
 * through DisplayAlertStatic with a per-method tag. A few methods post through Rest<object,
 * string> or Rest2 and return that result directly.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.Login;
using AlleLin.Models.ResponseConnessioni.Asl5;
using AlleLin.Models.ResponseConnessioni.AslAuth;
using AlleLin.Models.ResponseConnessioni.PridaNex;
using AlleLin.Models.ResponseConnessioni.AslRma;
using AlleLin.Models.ResponseConnessioni.AslSelrator;
using AlleLin.Models.ResponseConnessioni.AslSalute;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.Services.File;
using AlleLin.Views.Pagine;
using AlleLin.Views.Popups;
using Newtonsoft.Json;
using SkiaSharp.Views.Forms;
using Syncfusion.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using File = System.IO.File;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {

        #region CONSOLE

        /// <summary>
        /// Shared POST helper for the methods that build an ExpandoObject payload. Its dynamic
        /// result is either the response body decoded as UTF-8 text or an anonymous object with
        /// errore = 1 and a report message. The generic message is used when the awaited result is
        /// not completed or an exception occurs. The connection message is used when
        /// ControlloConnessione reports no connection. The public callers have already checked
        /// connectivity themselves, so this second check only changes the outcome if the connection
        /// drops between the two.
        /// </summary>
        private static async Task<dynamic> CallServicePost(object dynamicObj, string urlservizio)
        {
            try
            {
                if (await ControlloConnessione().ConfigureAwait(true))
                {

                    Rest rest = new Rest();

                    // The third argument is always true in this helper. The awaited value is still
                    // handled as a task-like object below: IsCompleted and
                    // GetAwaiter().GetResult() are read from it through dynamic binding, and the
                    // result is treated as a byte array.
                    dynamic data = await rest.ConnessionePost(dynamicObj, urlservizio, true).ConfigureAwait(true);

                    // Only a result that has already completed is read, so GetResult cannot block
                    // the caller here. A result that is not completed falls through to the generic
                    // error object instead of being waited on.
                    if (data.IsCompleted)
                    {
                        var response = data.GetAwaiter().GetResult();
                        // The whole byte array is decoded as UTF-8 and returned as text. That text
                        // is what the caller deserializes; this helper does not look inside it.
                        var resp_string = Encoding.UTF8.GetString(response, 0, response.Length);
                        return resp_string;
                    }
                    return new { errore = 1, report = Vocabolario.messaggioErroreGenerico };
                }
                return new { errore = 1, report = Vocabolario.MessaggioConnessione };
            }
            catch (Exception ex)
            {
                // Any exception is absorbed here without an alert, unlike the public methods, and
                // becomes the same generic error object used for an incomplete result.
                return new { errore = 1, report = Vocabolario.messaggioErroreGenerico };
            }
        }


        /// <summary>
        /// Posts a request/response pair to the LOG_CONSOLE service together with the six device
        /// and app identifiers. richiesta is sent as given, but risposta is first serialized to
        /// JSON text, so the service receives it as a string and not as a nested object. The
        /// console argument is not null-checked. A null one throws at the property access once the
        /// guard has passed, and the catch below turns that into a 500 response.
        /// </summary>
        public static async Task<Response<Console>> ConsoleLog(Console console)
        {

            try
            {
                // Connectivity is checked before any identifier is read, so an offline call
                // returns 503 without awaiting Informazioni at all.
                if (await ControlloConnessione().ConfigureAwait(true))
                {


                    // The identifiers are awaited one after another, not in parallel. Each must be
                    // non-blank for the request to be sent.
                    String codCLiente = await Informazioni.GetAsyncCodiceCliente().ConfigureAwait(true);
                    String codApp = await Informazioni.GetAsyncCodiceApp().ConfigureAwait(true);
                    String versioneApp = await Informazioni.GetAsyncVersioneApp().ConfigureAwait(true);
                    String os = await Informazioni.GetAsyncOs().ConfigureAwait(true);
                    String versioneOs = await Informazioni.GetAsyncVersioneOs().ConfigureAwait(true);
                    String deviceToken = await Informazioni.GetAsyncDeviceToken().ConfigureAwait(true);


                    // ExpandoObject lets payload fields be added by name at run time. Only the
                    // fields assigned below exist on it.
                    dynamic dynamicObj = new System.Dynamic.ExpandoObject();

                    // Whitespace-only values count as missing. If any of the six is blank, no
                    // request is made and the 500 response below is returned.
                    if (!string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken))
                    {

                        dynamicObj.codCliente = codCLiente;
                        dynamicObj.codApp = codApp;
                        dynamicObj.versioneApp = versioneApp;
                        dynamicObj.os = os;
                        dynamicObj.versioneOs = versioneOs;
                        dynamicObj.deviceToken = deviceToken;
                        dynamicObj.richiesta = console.richiesta;
                        // With default Newtonsoft settings a null risposta is serialized to the
                        // text null rather than being left out.
                        dynamicObj.risposta = JsonConvert.SerializeObject(console.risposta);

                        // CallServicePost is awaited without ConfigureAwait. That resumes on the
                        // captured context exactly as the explicit ConfigureAwait(true) calls
                        // elsewhere do.
                        var response = await CallServicePost(dynamicObj, JsonString.LOG_CONSOLE);


                        // NullValueHandling.Ignore leaves properties that arrive as JSON null at
                        // their defaults instead of assigning null. Because response is dynamic,
                        // the DeserializeObject overload is chosen at run time against the value
                        // CallServicePost returned.
                        return JsonConvert.DeserializeObject<Response<Console>>(response, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    }
                    // A failed guard is reported with the same 500 code and generic message as an
                    // exception, so the caller cannot tell the two apart by stato.
                    return new Response<Console>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
                }
                return new Response<Console>() { stato = "503", errore = Vocabolario.MessaggioConnessione };
            }
            catch (Exception ex)
            {
                // The exception message is shown under the tag errorConsoleLogConnessioni. The
                // alert call is awaited, so the 500 response is returned only after
                // DisplayAllertCatch's task completes.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorConsoleLogConnessioni", true).ConfigureAwait(true);
                return new Response<Console>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
            }
        }

        #endregion

        #region AUTH

        #region SALUTE

        /// <summary>
        /// Logs a user in through the AUTH service, sending username, password, today's date and
        /// the six identifiers. It returns the Response&lt;Utenza&gt; the service sends back. A
        /// blank username or password fails the guard and gives 500 without any network call.
        /// </summary>
        public static async Task<Response<Utenza>> Auth(String username, string password)
        {
            try
            {
                if (await ControlloConnessione().ConfigureAwait(true))
                {
                    String codCLiente = await Informazioni.GetAsyncCodiceCliente().ConfigureAwait(true);
                    String codApp = await Informazioni.GetAsyncCodiceApp().ConfigureAwait(true);
                    String versioneApp = await Informazioni.GetAsyncVersioneApp().ConfigureAwait(true);
                    String os = await Informazioni.GetAsyncOs().ConfigureAwait(true);
                    String versioneOs = await Informazioni.GetAsyncVersioneOs().ConfigureAwait(true);
                    String deviceToken = await Informazioni.GetAsyncDeviceToken().ConfigureAwait(true);
                    // dataInserimento is the local date as two-digit day, two-digit month and
                    // four-digit year separated by slashes. For example, the fifth day of the
                    // third month gives 05/03 followed by the year. InvariantCulture keeps the
                    // slash separator and digits fixed whatever regional settings the device uses.
                    String dataInserimento = DateTime.Now.Date.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                    dynamic dynamicObj = new System.Dynamic.ExpandoObject();
                    // The caller's credentials are checked with the same whitespace rule as the
                    // identifiers, so a password made only of spaces is treated as missing.
                    if (!string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken)
                        && !string.IsNullOrWhiteSpace(username)
                        && !string.IsNullOrWhiteSpace(password))
                    {
                        dynamicObj.codCliente = codCLiente;
                        dynamicObj.codApp = codApp;
                        dynamicObj.versioneApp = versioneApp;
                        dynamicObj.os = os;
                        dynamicObj.versioneOs = versioneOs;
                        dynamicObj.deviceToken = deviceToken;
                        dynamicObj.username = username;
                        dynamicObj.password = password;
                        dynamicObj.dataInserimento = dataInserimento;

                        // Username and password are sent exactly as passed, without trimming. Only
                        // the guard above treats whitespace-only values as missing.
                        var response = await CallServicePost(dynamicObj, JsonString.AUTH);

                        // stato, errore and the returned Utenza all come from the service's reply
                        // body; this method does not set or check them on success.
                        return JsonConvert.DeserializeObject<Response<Utenza>>(response, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    }



                    return new Response<Utenza>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
                }
                return new Response<Utenza>() { stato = "503", errore = Vocabolario.MessaggioConnessione };
            }
            catch (Exception ex)
            {
                // Tagged errorAuthSaluteConnessioni, so an alert from this login path can be told
                // apart from the assisted-person login below.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorAuthSaluteConnessioni", true).ConfigureAwait(true);
                return new Response<Utenza>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
            }
        }

        #endregion

        #region COMUNE

        /// <summary>
        /// Runs the same login flow as Auth, including the date field and the same guard. It posts
        /// to AUTH_ASSISTITO_COMUNE and reads the reply as Response&lt;AssistitoComune&gt;. The two
        /// methods differ only in endpoint, result type and alert tag.
        /// </summary>
        public static async Task<Response<AssistitoComune>> AuthAssistitoComune(String username, string password)
        {
            try
            {
                if (await ControlloConnessione().ConfigureAwait(true))
                {
                    String codCLiente = await Informazioni.GetAsyncCodiceCliente().ConfigureAwait(true);
                    String codApp = await Informazioni.GetAsyncCodiceApp().ConfigureAwait(true);
                    String versioneApp = await Informazioni.GetAsyncVersioneApp().ConfigureAwait(true);
                    String os = await Informazioni.GetAsyncOs().ConfigureAwait(true);
                    String versioneOs = await Informazioni.GetAsyncVersioneOs().ConfigureAwait(true);
                    String deviceToken = await Informazioni.GetAsyncDeviceToken().ConfigureAwait(true);
                    // Formatted the same way as in Auth: zero-padded day and month with the
                    // four-digit year, independent of the device culture.
                    String dataInserimento = DateTime.Now.Date.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);


                    dynamic dynamicObj = new System.Dynamic.ExpandoObject();

                    // The guard requires all eight values, the six identifiers plus username and
                    // password, to be non-blank before anything is posted.
                    if (!string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken)
                        && !string.IsNullOrWhiteSpace(username)
                        && !string.IsNullOrWhiteSpace(password))
                    {

                        dynamicObj.codCliente = codCLiente;
                        dynamicObj.codApp = codApp;
                        dynamicObj.versioneApp = versioneApp;
                        dynamicObj.os = os;
                        dynamicObj.versioneOs = versioneOs;
                        dynamicObj.deviceToken = deviceToken;
                        dynamicObj.username = username;
                        dynamicObj.password = password;
                        dynamicObj.dataInserimento = dataInserimento;

                        var response = await CallServicePost(dynamicObj, JsonString.AUTH_ASSISTITO_COMUNE);

                        // The reply is deserialized into AssistitoComune rather than Utenza. The
                        // same JSON shape read with the other method would fill a different model.
                        return JsonConvert.DeserializeObject<Response<AssistitoComune>>(response, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    }



                    return new Response<AssistitoComune>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
                }
                return new Response<AssistitoComune>() { stato = "503", errore = Vocabolario.MessaggioConnessione };
            }
            catch (Exception ex)
            {
                // The tag errorAuthAssistitoComuneConnessioni identifies this method in the alert.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorAuthAssistitoComuneConnessioni", true).ConfigureAwait(true);
                return new Response<AssistitoComune>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
            }
        }

        #endregion




        #endregion

        #region DA PRENOTARE
        /// <summary>
        /// Sends one DA_PRENOTARE notification for each item of listaImpegnativa, all tied to
        /// bilancioSelezionato.id. Items are posted in list order, one request at a time. The first
        /// reply whose stato is "500" is returned at once, and later items are not sent. When no
        /// reply has that code, the method returns an empty Response with stato and errore unset,
        /// which is neither of the error codes this class produces. An empty list posts nothing and
        /// returns that same empty Response.
        /// </summary>
        public static async Task<Response<String>> DaPrenotareImpegnativa(Utenza utente, ListaImpegnativeFiltrata bilancioSelezionato, List<ListaImpegnativeFiltrata.Lista_impegnative> listaImpegnativa)
        {
            try
            {
                if (await ControlloConnessione().ConfigureAwait(true))
                {
                    String codCLiente = await Informazioni.GetAsyncCodiceCliente().ConfigureAwait(true);
                    String codApp = await Informazioni.GetAsyncCodiceApp().ConfigureAwait(true);
                    String versioneApp = await Informazioni.GetAsyncVersioneApp().ConfigureAwait(true);
                    String os = await Informazioni.GetAsyncOs().ConfigureAwait(true);
                    String versioneOs = await Informazioni.GetAsyncVersioneOs().ConfigureAwait(true);
                    String deviceToken = await Informazioni.GetAsyncDeviceToken().ConfigureAwait(true);

                    dynamic dynamicObj = new System.Dynamic.ExpandoObject();

                    // utente is only null-checked; none of its fields are read or sent by this
                    // method. The list is null-checked, but its items are not.
                    if (!string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken)
                        && utente != null
                        && bilancioSelezionato != null
                        && listaImpegnativa != null)
                    {

                        dynamicObj.codCliente = codCLiente;
                        dynamicObj.codApp = codApp;
                        dynamicObj.versioneApp = versioneApp;
                        dynamicObj.os = os;
                        dynamicObj.versioneOs = versioneOs;
                        dynamicObj.deviceToken = deviceToken;

                        dynamicObj.richiesDaPrenotare = "{ id: 0, bilancio: " + bilancioSelezionato.id + ", ordinamento: 0, prenotabili: 0 }";



                        // raggruppamentoDaMostrare collects the distinct Raggruppamento values
                        // seen so far, each prefixed with " - ". The grouping text sent therefore
                        // grows across iterations. For groupings A, B and A, the three posts carry
                        // " - A", " - A - B" and " - A - B".
                        string raggruppamentoDaMostrare = "";

                        string raggruppamentoDasmostrare = "", titolo = "DA PRENOTARE", strutturaProviderErogata = "", banca = "", ncore = "", dataScadenza = "", raggruppamento = "", valoreImporto = "";

                        foreach (var lista in listaImpegnativa)
                        {
                            raggruppamentoDasmostrare = lista.Raggruppamento;
                            // The test is a substring match on the accumulated text, not an exact
                            // comparison. After " - AB" has been added, a later grouping A counts
                            // as already present and is not appended. A null Raggruppamento makes
                            // Contains throw, which ends in the catch below.
                            if(raggruppamentoDaMostrare.Contains(raggruppamentoDasmostrare))
                            {

                            } else
                            {
                                raggruppamentoDaMostrare = raggruppamentoDaMostrare + " - " + raggruppamentoDasmostrare;
                            }

                            int nPrestazioni = lista.N_prestazioni;
                            valoreImporto = valoreImporto.Replace('.', ',').Replace("€", "").Replace("-", "");
                            

                            // The payload field is rebuilt on each pass as object-literal text
                            // with unquoted keys, so every POST carries only the current item. It
                            // holds Struttura_erogata, Nre, the fixed title DA PRENOTARE, the
                            // balance id as banca, the accumulated grouping text and the computed
                            // amount. strutturaProviderErogante and dataScadenza are always sent
                            // empty.
                            dynamicObj.richiesDaPrenotare = "{ strutturaDaVisualizzare: \"" + lista.Struttura_erogata + "\", strutturaProviderErogante: \"" + String.Empty + "\", titolo: \"" + titolo
                                + "\", banca: " + bilancioSelezionato.id + ", nCore: \"" + lista.Nre + "\", dataScadenza: \"" + String.Empty + "\", raggruppamento: \"" + raggruppamentoDaMostrare + "\" , valoreImporto: \"" + Convert.ToDouble(valoreImporto) / nPrestazioni + "\"}";


                            // The same dynamicObj is reused on every pass. The six identifier
                            // fields set before the loop go with each request, and only
                            // richiesDaPrenotare changes between posts.
                            var responseDaPrenotare = await CallServicePost(dynamicObj, JsonString.DA_PRENOTARE);

                            Response<String> responseNotificaDaPrenotare = JsonConvert.DeserializeObject<Response<String>>(responseDaPrenotare, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                            // Only the exact text "500" stops the loop. Any other stato in the
                            // reply lets the next item be posted, and earlier successful
                            // notifications stay sent.
                            if (responseNotificaDaPrenotare.stato.Equals("500"))
                                return responseNotificaDaPrenotare;
                           
                        }

                        
                        
                        

                        // Reached only after every item has been posted without a "500" reply, or
                        // at once for an empty list.
                        return new Response<String>() {  };
                    }
                    return new Response<String>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
                }
                return new Response<String>() { stato = "503", errore = Vocabolario.MessaggioConnessione };
            }
            catch (Exception ex)
            {
                // The alert tag is errorDaPrenotareImpegnativaConnessione. Any item that throws
                // stops the loop, but the items already posted are not undone.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorDaPrenotareImpegnativaConnessione", true).ConfigureAwait(true);
                return new Response<String>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
            }
        }


        #endregion

        #region ImpegnativaPrenotata

        /// <summary>
        /// Reports a booked Welsano appointment to the backend, sending the whole user and
        /// appointment objects under assistito and impegnativa.
        /// </summary>
        public static async Task<Response<bool>> ImpegnativaPrenotataPridaNex(Utenza utente, ResponseAppuntamentiPridaNex appuntamento)
        {
            try
            {
                if (await ControlloConnessione().ConfigureAwait(true))
                {
                    String codCLiente = await Informazioni.GetAsyncCodiceCliente().ConfigureAwait(true);
                    String codApp = await Informazioni.GetAsyncCodiceApp().ConfigureAwait(true);
                    String versioneApp = await Informazioni.GetAsyncVersioneApp().ConfigureAwait(true);
                    String os = await Informazioni.GetAsyncOs().ConfigureAwait(true);
                    String versioneOs = await Informazioni.GetAsyncVersioneOs().ConfigureAwait(true);
                    String deviceToken = await Informazioni.GetAsyncDeviceToken().ConfigureAwait(true);


                    dynamic dynamicObj = new System.Dynamic.ExpandoObject();

                    // Both utente and appuntamento must be non-null alongside the six identifiers.
                    // Their contents are not checked here.
                    if (!string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken)
                        && utente != null
                        && appuntamento != null)
                    {
                        dynamicObj.codCliente = codCLiente;
                        dynamicObj.codApp = codApp;
                        dynamicObj.versioneApp = versioneApp;
                        dynamicObj.os = os;
                        dynamicObj.versioneOs = versioneOs;
                        dynamicObj.deviceToken = deviceToken;


                        dynamicObj.assistito = utente;
                        dynamicObj.impegnativa = appuntamento;

                        // The booking notice goes to IMPEGNATIVA_PRENOTATA through the shared
                        // helper, so its error objects and UTF-8 decoding apply here too.
                        var response = await CallServicePost(dynamicObj, JsonString.IMPEGNATIVA_PRENOTATA);

                        // The deserialized reply is returned without its stato being inspected.
                        // Callers must read stato themselves to know whether the notice was
                        // accepted.
                        Response<bool> responseNotificaPrenotata = JsonConvert.DeserializeObject<Response<bool>>(response, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                        return responseNotificaPrenotata;
                    }
                    return new Response<bool>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
                }
                return new Response<bool>() { stato = "503", errore = Vocabolario.MessaggioConnessione };
            }
            catch (Exception ex)
            {

                // The exception is shown under the tag errorImpegnativaPrenotata and a generic 500
                // response is returned.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorImpegnativaPrenotata", true).ConfigureAwait(true);
                return new Response<bool>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
            }
        }

        /// <summary>
        /// Posts the user and appointment to the target held in SecureStorage under
        /// annullaImpegnativa, not to a JsonString constant, with the stored preferred structure
        /// passed alongside. risposta starts with stato "500", and each early exit only fills in
        /// errore. The offline path is the exception: it switches stato to "503". Unlike the other
        /// methods, this one sends none of the Informazioni identifiers and does not null-check
        /// utente or appuntamento.
        /// </summary>
        public static async Task<Response<String>> AnnullaImpegnativaAsl(Utenza utente, ResponseAppuntamentiPridaNex appuntamento)
        {
            Response<String> risposta = new Response<String>() { stato = "500" };
            try
            {
                if (await ControlloConnessione().ConfigureAwait(true))
                {
                    // Both stored values are read before either is checked. SecureStorage.GetAsync
                    // yields null for a missing key, and the blank checks below treat that as
                    // missing.
                    String idImp = await SecureStorage.GetAsync("annullaImpegnativa").ConfigureAwait(true);
                    String presidio = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                    // The annullaImpegnativa value is checked first. When both values are missing,
                    // the caller sees ErroreLetturaUrl rather than the structure message.
                    if (string.IsNullOrWhiteSpace(idImp))
                    {
                        risposta.errore = Vocabolario.ErroreLetturaUrl;
                        return risposta;
                    }

                    if (!string.IsNullOrWhiteSpace(presidio))
                    {
                        dynamic dynamicObj = new System.Dynamic.ExpandoObject();

                        dynamicObj.assistito = utente;
                        dynamicObj.impegnativa = appuntamento;

                        // The dynamic argument makes this call dynamically bound. Its result is
                        // returned as is and must convert to Response<String> at run time;
                        // presidio goes in as the third argument.
                        var response = await new Rest<object, string>().ConnessionePost(dynamicObj, idImp, presidio).ConfigureAwait(true);

                        return response;
                    }
                    // Reached when the target is present but no preferred structure is stored.
                    // stato stays "500" from the initial object.
                    risposta.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                    return risposta;
                }
                risposta.stato = "503";
                risposta.errore = Vocabolario.MessaggioConnessione;
                return risposta;
            }
            catch (Exception ex)
            {
                // On an exception, stato keeps the "500" it was created with, and only the generic
                // message is added.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorAnnullaImpegnativaAsl", true).ConfigureAwait(true);
                risposta.errore = Vocabolario.messaggioErroreGenerico;
                return risposta;
            }
        }

        #endregion

        #region BILANCI

        /// <summary>
        /// Fetches the balances for utente from BILANCI_HTTP. Besides the six identifiers, it needs
        /// utente with non-blank CF and CATEGORIA and a canalePA value stored in SecureStorage.
        /// Unlike the ASL methods, it sends the whole utente object under the utente field rather
        /// than selected properties.
        /// </summary>
        public static async Task<Response<List<Bilancio>>> BilanciHttp(Utenza utente)
        {
            try
            {
                if (await ControlloConnessione().ConfigureAwait(true))
                {
                    String codCLiente = await Informazioni.GetAsyncCodiceCliente().ConfigureAwait(true);
                    String codApp = await Informazioni.GetAsyncCodiceApp().ConfigureAwait(true);
                    String versioneApp = await Informazioni.GetAsyncVersioneApp().ConfigureAwait(true);
                    String os = await Informazioni.GetAsyncOs().ConfigureAwait(true);
                    String versioneOs = await Informazioni.GetAsyncVersioneOs().ConfigureAwait(true);
                    String deviceToken = await Informazioni.GetAsyncDeviceToken().ConfigureAwait(true);
                    // canalePA comes from SecureStorage, not from Informazioni. A missing key
                    // yields null, fails the guard and gives 500.
                    String canalePA = await SecureStorage.GetAsync("canalePA").ConfigureAwait(true);
                    

                    dynamic dynamicObj = new System.Dynamic.ExpandoObject();

                    // utente is tested for null first. Because && stops at the first false term,
                    // the CF and CATEGORIA reads after it cannot throw.
                    if (utente != null
                        && !string.IsNullOrWhiteSpace(utente.CF)
                        && !string.IsNullOrWhiteSpace(utente.CATEGORIA)
                        && !string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken)
                        && !string.IsNullOrWhiteSpace(canalePA))
                    {

                        dynamicObj.utente = utente;
                        dynamicObj.codCliente = codCLiente;
                        dynamicObj.codApp = codApp;
                        dynamicObj.versioneApp = versioneApp;
                        dynamicObj.os = os;
                        dynamicObj.versioneOs = versioneOs;
                        dynamicObj.deviceToken = deviceToken;
                        dynamicObj.canalePA = canalePA;

                        // The reply is read as a list of Bilancio, whose IdBilancio values
                        // ImpegnativeSequenzialiHttp later sends back.
                        var response = await CallServicePost(dynamicObj, JsonString.BILANCI_HTTP);
                        Console.WriteLine(response);

                        return JsonConvert.DeserializeObject<Response<List<Bilancio>>>(response, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    }



                    return new Response<List<Bilancio>>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
                }

                return new Response<List<Bilancio>>() { stato = "503", errore = Vocabolario.MessaggioConnessione };
            }
            catch (Exception ex)
            {
                // The alert tag errorBilanciConnessioni marks failures of the balance list.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorBilanciConnessioni", true).ConfigureAwait(true);
                return new Response<List<Bilancio>>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
            }
        }


        /// <summary>
        /// Requests the prescriptions of one balance from IMPEGNATIVE_SEQUENZIALI_HTTP. utente must
        /// pass the same checks as in BilanciHttp, yet none of its fields is sent. The request is
        /// identified by bilancioSelezionato.IdBilancio, the six identifiers and canalePA.
        /// </summary>
        public static async Task<Response<List<Risultati>>> ImpegnativeSequenzialiHttp(Utenza utente, Bilancio bilancioSelezionato)
        {


            try
            {
                if (await ControlloConnessione().ConfigureAwait(true))
                {
                    String codCLiente = await Informazioni.GetAsyncCodiceCliente().ConfigureAwait(true);
                    String codApp = await Informazioni.GetAsyncCodiceApp().ConfigureAwait(true);
                    String versioneApp = await Informazioni.GetAsyncVersioneApp().ConfigureAwait(true);
                    String os = await Informazioni.GetAsyncOs().ConfigureAwait(true);
                    String versioneOs = await Informazioni.GetAsyncVersioneOs().ConfigureAwait(true);
                    String deviceToken = await Informazioni.GetAsyncDeviceToken().ConfigureAwait(true);

                    String canalePA = await SecureStorage.GetAsync("canalePA").ConfigureAwait(true);

                    dynamic dynamicObj = new System.Dynamic.ExpandoObject();

                    // A null bilancioSelezionato fails this guard before IdBilancio is read below,
                    // so that access cannot throw.
                    if (utente != null
                        && !string.IsNullOrWhiteSpace(utente.CF)
                        && !string.IsNullOrWhiteSpace(utente.CATEGORIA)
                        && !string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken)
                        && bilancioSelezionato != null
                        && !string.IsNullOrWhiteSpace(canalePA))
                    {

                        dynamicObj.idbilancio = bilancioSelezionato.IdBilancio;
                        dynamicObj.codCliente = codCLiente;
                        dynamicObj.codApp = codApp;
                        dynamicObj.versioneApp = versioneApp;
                        dynamicObj.os = os;
                        dynamicObj.versioneOs = versioneOs;
                        dynamicObj.deviceToken = deviceToken;
                        dynamicObj.canalePA = canalePA;

                        // The reply is read as a list of Risultati, the same element type the ASL
                        // methods return.
                        var response = await CallServicePost(dynamicObj, JsonString.IMPEGNATIVE_SEQUENZIALI_HTTP);

                        return JsonConvert.DeserializeObject<Response<List<Risultati>>>(response, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    }



                    return new Response<List<Risultati>>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
                }
                return new Response<List<Risultati>>() { stato = "503", errore = Vocabolario.MessaggioConnessione };
            }
            catch (Exception ex)
            {
                // The alert tag here is erroreImpegnativeHttpConnessioni.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "erroreImpegnativeHttpConnessioni", true).ConfigureAwait(true);
                return new Response<List<Risultati>>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
            }
        }



        #endregion

        #region ASL ROMA 5

        /// <summary>
        /// Loads prescriptions from IMPEGNATIVE_HTTP5, always sending the token from auth. It
        /// serves both a direct-access user and an assisted person. Three guarded branches are
        /// tried in order, and the first that matches decides the payload. assistitoPerAccesso is
        /// compared with Equals, so only the exact lowercase texts "false" and "true" match. Any
        /// other value, such as "False", falls through to the 500 response.
        /// </summary>
        public static async Task<Response<List<Risultati>>> ImpegnativeHttp5(Utenza utente, AuthToken4G auth)
        {

            try
            {
                if (await ControlloConnessione().ConfigureAwait(true))
                {
                    String codCLiente = await Informazioni.GetAsyncCodiceCliente().ConfigureAwait(true);
                    String codApp = await Informazioni.GetAsyncCodiceApp().ConfigureAwait(true);
                    String versioneApp = await Informazioni.GetAsyncVersioneApp().ConfigureAwait(true);
                    String os = await Informazioni.GetAsyncOs().ConfigureAwait(true);
                    String versioneOs = await Informazioni.GetAsyncVersioneOs().ConfigureAwait(true);
                    String deviceToken = await Informazioni.GetAsyncDeviceToken().ConfigureAwait(true);
                    String canalePA = await SecureStorage.GetAsync("canalePA").ConfigureAwait(true);



                    // dynamicObj is created once before the branches. Only the branch that matches
                    // assigns fields, so the payload never mixes fields from two branches.
                    dynamic dynamicObj = new System.Dynamic.ExpandoObject();

                    // Direct-access branch: assistitoPerAccesso "false" with non-blank EMAIL and
                    // PASSWORD, plus strutturaUtenza and a non-blank token.
                    if (utente != null
                        && !string.IsNullOrWhiteSpace(utente.CF)
                        && !string.IsNullOrWhiteSpace(utente.CATEGORIA)
                        && !string.IsNullOrWhiteSpace(utente.strutturaUtenza)
                        && !string.IsNullOrWhiteSpace(utente.assistitoPerAccesso)
                        && utente.assistitoPerAccesso.Equals("false")
                        && !string.IsNullOrWhiteSpace(utente.EMAIL)
                        && !string.IsNullOrWhiteSpace(utente.PASSWORD)
                        && auth != null
                        && !string.IsNullOrWhiteSpace(auth.token)
                        && !string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken)
                        && !string.IsNullOrWhiteSpace(canalePA))
                    {


                        // CF is sent under idfiscale and CATEGORIA under categoria. The payload
                        // keys are named independently of the Utenza property names.
                        dynamicObj.idfiscale = utente.CF;
                        dynamicObj.strutturaUtenza = utente.strutturaUtenza;
                        dynamicObj.assistitoPerAccesso = utente.assistitoPerAccesso;
                        dynamicObj.categoria = utente.CATEGORIA;
                        dynamicObj.email = utente.EMAIL;
                        dynamicObj.password = utente.PASSWORD;
                        // The token is taken from auth, which the guard has checked for null and
                        // blank. utente's own fields carry no token.
                        dynamicObj.token = auth.token;
                        dynamicObj.codCliente = codCLiente;
                        dynamicObj.codApp = codApp;
                        dynamicObj.versioneApp = versioneApp;
                        dynamicObj.os = os;
                        dynamicObj.versioneOs = versioneOs;
                        dynamicObj.deviceToken = deviceToken;
                        dynamicObj.canalePA = canalePA;

                        // All three branches post to the same endpoint and differ only in which
                        // fields the payload carries.
                        var response = await CallServicePost(dynamicObj, JsonString.IMPEGNATIVE_HTTP5);
                        Console.WriteLine(response);


                        return JsonConvert.DeserializeObject<Response<List<Risultati>>>(response, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    }

                    else if (utente != null
                        && !string.IsNullOrWhiteSpace(utente.CF)
                        && !string.IsNullOrWhiteSpace(utente.CATEGORIA)
                        && !string.IsNullOrWhiteSpace(utente.strutturaUtenza)
                        && !string.IsNullOrWhiteSpace(utente.assistitoPerAccesso)
                        && utente.assistitoPerAccesso.Equals("false")
                        && auth != null
                        && !string.IsNullOrWhiteSpace(auth.token)
                        && !string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken)
                        && !string.IsNullOrWhiteSpace(canalePA))
                    {


                        // This branch's conditions are the first branch's minus the EMAIL and
                        // PASSWORD checks. It therefore runs only for a direct-access user lacking
                        // one of them. It still assigns utente.EMAIL and utente.PASSWORD, whatever
                        // they hold.
                        dynamicObj.idfiscale = utente.CF;
                        dynamicObj.strutturaUtenza = utente.strutturaUtenza;
                        dynamicObj.assistitoPerAccesso = utente.assistitoPerAccesso;
                        dynamicObj.categoria = utente.CATEGORIA;
                        dynamicObj.email = utente.EMAIL;
                        dynamicObj.password = utente.PASSWORD;
                        dynamicObj.token = auth.token;
                        dynamicObj.codCliente = codCLiente;
                        dynamicObj.codApp = codApp;
                        dynamicObj.versioneApp = versioneApp;
                        dynamicObj.os = os;
                        dynamicObj.versioneOs = versioneOs;
                        dynamicObj.deviceToken = deviceToken;
                        dynamicObj.canalePA = canalePA;

                        var response = await CallServicePost(dynamicObj, JsonString.IMPEGNATIVE_HTTP5);
                        Console.WriteLine(response);

                        
                        return JsonConvert.DeserializeObject<Response<List<Risultati>>>(response, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    }

                    else if (utente != null
                        && !string.IsNullOrWhiteSpace(utente.CF)
                        && !string.IsNullOrWhiteSpace(utente.CATEGORIA)
                        && !string.IsNullOrWhiteSpace(utente.strutturaUtenza)
                        && !string.IsNullOrWhiteSpace(utente.idMaster)
                        && !string.IsNullOrWhiteSpace(utente.assistitoPerAccesso)
                        && utente.assistitoPerAccesso.Equals("true")
                        && auth != null
                        && !string.IsNullOrWhiteSpace(auth.token)
                        && !string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken)
                        && !string.IsNullOrWhiteSpace(canalePA))
                    {


                        // Assisted-access branch for "true". idMaster must be non-blank and is
                        // sent as idmaster. EMAIL and PASSWORD are not sent at all.
                        dynamicObj.idfiscale = utente.CF;
                        dynamicObj.strutturaUtenza = utente.strutturaUtenza;
                        dynamicObj.assistitoPerAccesso = utente.assistitoPerAccesso;
                        dynamicObj.idmaster = utente.idMaster;
                        dynamicObj.categoria = utente.CATEGORIA;
                        dynamicObj.token = auth.token;
                        dynamicObj.codCliente = codCLiente;
                        dynamicObj.codApp = codApp;
                        dynamicObj.versioneApp = versioneApp;
                        dynamicObj.os = os;
                        dynamicObj.versioneOs = versioneOs;
                        dynamicObj.deviceToken = deviceToken;
                        dynamicObj.canalePA = canalePA;

                        var response = await CallServicePost(dynamicObj, JsonString.IMPEGNATIVE_HTTP5);
                        Console.WriteLine(response);


                        return JsonConvert.DeserializeObject<Response<List<Risultati>>>(response, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    }


                    // Reached when no branch matches. Causes include a null utente, a null auth or
                    // blank token, a blank CF, CATEGORIA or strutturaUtenza, missing identifiers
                    // or canalePA, an assistitoPerAccesso other than the two exact texts, or
                    // "true" without idMaster.
                    return new Response<List<Risultati>>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };

                }
                return new Response<List<Risultati>>() { stato = "503", errore = Vocabolario.MessaggioConnessione };
            }
            catch (Exception ex)
            {
                // The alert tag is errorImpegnativeHttp5Connessioni.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorImpegnativeHttp5Connessioni", true).ConfigureAwait(true);
                return new Response<List<Risultati>>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
            }
        }


        public static async Task<Response<String>> ImpegnativePrenotateAsl5(Utenza utente, Risultati impegnativa)
        {
            try
            {
                if (await ControlloConnessione().ConfigureAwait(true))
                {
                    String codCLiente = await Informazioni.GetAsyncCodiceCliente().ConfigureAwait(true);
                    String codApp = await Informazioni.GetAsyncCodiceApp().ConfigureAwait(true);
                    String versioneApp = await Informazioni.GetAsyncVersioneApp().ConfigureAwait(true);
                    String os = await Informazioni.GetAsyncOs().ConfigureAwait(true);
                    String versioneOs = await Informazioni.GetAsyncVersioneOs().ConfigureAwait(true);
                    String deviceToken = await Informazioni.GetAsyncDeviceToken().ConfigureAwait(true);

                    dynamic dynamicObj = new System.Dynamic.ExpandoObject();

                    return new Response<String>() { errore = Vocabolario.messaggioErroreGenerico };
                }

                return new Response<String>() { errore = Vocabolario.MessaggioConnessione };
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorAnnullaImpegnativaAsl", true).ConfigureAwait(true);
                return new Response<String>() { errore = Vocabolario.messaggioErroreGenerico };
            }
        }


        #endregion

        #region ASL RMA

        /// <summary>
        /// Loads appointments from APPUNTAMENTI_RMA for utente. It sends only CF as idfiscale and
        /// CATEGORIA as categoria, together with the identifiers and canalePA. There is a single
        /// guard and no assistitoPerAccesso handling, so direct and assisted users are sent the
        /// same way.
        /// </summary>
        public static async Task<Response<List<Risultati>>> AppuntamentiAslRma(Utenza utente)
        {

            try
            {
                if (await ControlloConnessione().ConfigureAwait(true))
                {
                    String codCLiente = await Informazioni.GetAsyncCodiceCliente().ConfigureAwait(true);
                    String codApp = await Informazioni.GetAsyncCodiceApp().ConfigureAwait(true);
                    String versioneApp = await Informazioni.GetAsyncVersioneApp().ConfigureAwait(true);
                    String os = await Informazioni.GetAsyncOs().ConfigureAwait(true);
                    String versioneOs = await Informazioni.GetAsyncVersioneOs().ConfigureAwait(true);
                    String deviceToken = await Informazioni.GetAsyncDeviceToken().ConfigureAwait(true);
                    String canalePA = await SecureStorage.GetAsync("canalePA").ConfigureAwait(true);



                    dynamic dynamicObj = new System.Dynamic.ExpandoObject();

                    // The guard matches BilanciHttp's: non-null utente with CF and CATEGORIA, the
                    // six identifiers and a stored canalePA.
                    if (utente != null
                        && !string.IsNullOrWhiteSpace(utente.CF)
                        && !string.IsNullOrWhiteSpace(utente.CATEGORIA)
                        && !string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken)
                        && !string.IsNullOrWhiteSpace(canalePA))
                    {


                        dynamicObj.idfiscale = utente.CF;

                        dynamicObj.categoria = utente.CATEGORIA;
                        dynamicObj.codCliente = codCLiente;
                        dynamicObj.codApp = codApp;
                        dynamicObj.versioneApp = versioneApp;
                        dynamicObj.os = os;
                        dynamicObj.versioneOs = versioneOs;
                        dynamicObj.deviceToken = deviceToken;
                        dynamicObj.canalePA = canalePA;

                        // Unlike ImpegnativeHttp5, no token or credentials go with this request.
                        var response = await CallServicePost(dynamicObj, JsonString.APPUNTAMENTI_RMA);
                        Console.WriteLine(response);

                        return JsonConvert.DeserializeObject<Response<List<Risultati>>>(response, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    }



                    return new Response<List<Risultati>>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
                }
                return new Response<List<Risultati>>() { stato = "503", errore = Vocabolario.MessaggioConnessione };
            }
            catch (Exception ex)
            {
                // The alert tag is errorAppuntamentiAslRmaConnessioni.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorAppuntamentiAslRmaConnessioni", true).ConfigureAwait(true);
                return new Response<List<Risultati>>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
            }
        }


        #endregion

        #region SELRATOR

        /// <summary>
        /// Uses the same three-branch selection as ImpegnativeHttp5 and posts to ASL_SELRATOR. It
        /// sends no auth token, strutturaUtenza or canalePA, and canalePA is not even read. The
        /// "true" branch needs no idMaster and sends only CF, assistitoPerAccesso and CATEGORIA. An
        /// assisted user and a direct user without credentials therefore send the same fields apart
        /// from the flag value.
        /// </summary>
        public static async Task<Response<List<Risultati>>> ImpegnativeHttpAslSelrator(Utenza utente)
        {

            try
            {
                if (await ControlloConnessione().ConfigureAwait(true))
                {
                    String codCLiente = await Informazioni.GetAsyncCodiceCliente().ConfigureAwait(true);
                    String codApp = await Informazioni.GetAsyncCodiceApp().ConfigureAwait(true);
                    String versioneApp = await Informazioni.GetAsyncVersioneApp().ConfigureAwait(true);
                    String os = await Informazioni.GetAsyncOs().ConfigureAwait(true);
                    String versioneOs = await Informazioni.GetAsyncVersioneOs().ConfigureAwait(true);
                    String deviceToken = await Informazioni.GetAsyncDeviceToken().ConfigureAwait(true);



                    dynamic dynamicObj = new System.Dynamic.ExpandoObject();

                    // The first branch requires assistitoPerAccesso to be exactly "false" and
                    // EMAIL and PASSWORD to be non-blank.
                    if (utente != null
                        && !string.IsNullOrWhiteSpace(utente.CF)
                        && !string.IsNullOrWhiteSpace(utente.CATEGORIA)
                        && !string.IsNullOrWhiteSpace(utente.assistitoPerAccesso)
                        && utente.assistitoPerAccesso.Equals("false")
                        && !string.IsNullOrWhiteSpace(utente.EMAIL)
                        && !string.IsNullOrWhiteSpace(utente.PASSWORD)

                        && !string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken))
                    {


                        // Credentials go out under email and password only in this branch.
                        dynamicObj.idfiscale = utente.CF;
                        dynamicObj.assistitoPerAccesso = utente.assistitoPerAccesso;
                        dynamicObj.categoria = utente.CATEGORIA;
                        dynamicObj.email = utente.EMAIL;
                        dynamicObj.password = utente.PASSWORD;

                        dynamicObj.codCliente = codCLiente;
                        dynamicObj.codApp = codApp;
                        dynamicObj.versioneApp = versioneApp;
                        dynamicObj.os = os;
                        dynamicObj.versioneOs = versioneOs;
                        dynamicObj.deviceToken = deviceToken;

                        var response = await CallServicePost(dynamicObj, JsonString.ASL_SELRATOR);
                        Console.WriteLine(response);


                        return JsonConvert.DeserializeObject<Response<List<Risultati>>>(response, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    }

                    else if (utente != null
                        && !string.IsNullOrWhiteSpace(utente.CF)
                        && !string.IsNullOrWhiteSpace(utente.CATEGORIA)
                        && !string.IsNullOrWhiteSpace(utente.assistitoPerAccesso)
                        && utente.assistitoPerAccesso.Equals("false")

                        && !string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken))
                    {


                        // Runs for a direct-access user with a blank EMAIL or PASSWORD. Unlike its
                        // ImpegnativeHttp5 counterpart, it leaves the email and password keys out
                        // of the payload instead of assigning whatever the user holds.
                        dynamicObj.idfiscale = utente.CF;
                        dynamicObj.assistitoPerAccesso = utente.assistitoPerAccesso;
                        dynamicObj.categoria = utente.CATEGORIA;

                        dynamicObj.codCliente = codCLiente;
                        dynamicObj.codApp = codApp;
                        dynamicObj.versioneApp = versioneApp;
                        dynamicObj.os = os;
                        dynamicObj.versioneOs = versioneOs;
                        dynamicObj.deviceToken = deviceToken;

                        var response = await CallServicePost(dynamicObj, JsonString.ASL_SELRATOR);
                        Console.WriteLine(response);


                        return JsonConvert.DeserializeObject<Response<List<Risultati>>>(response, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    }

                    else if (utente != null
                        && !string.IsNullOrWhiteSpace(utente.CF)
                        && !string.IsNullOrWhiteSpace(utente.CATEGORIA)
                        && !string.IsNullOrWhiteSpace(utente.assistitoPerAccesso)
                        && utente.assistitoPerAccesso.Equals("true")

                        && !string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken))
                    {


                        // The "true" branch sends the same keys as the one above; only the
                        // assistitoPerAccesso value differs.
                        dynamicObj.idfiscale = utente.CF;
                        dynamicObj.assistitoPerAccesso = utente.assistitoPerAccesso;
                        dynamicObj.categoria = utente.CATEGORIA;

                        dynamicObj.codCliente = codCLiente;
                        dynamicObj.codApp = codApp;
                        dynamicObj.versioneApp = versioneApp;
                        dynamicObj.os = os;
                        dynamicObj.versioneOs = versioneOs;
                        dynamicObj.deviceToken = deviceToken;

                        var response = await CallServicePost(dynamicObj, JsonString.ASL_SELRATOR);
                        Console.WriteLine(response);


                        return JsonConvert.DeserializeObject<Response<List<Risultati>>>(response, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    }


                    // Reached for a null utente, a blank CF, CATEGORIA or identifier, or an
                    // assistitoPerAccesso other than exactly "false" or "true".
                    return new Response<List<Risultati>>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };

                }
                return new Response<List<Risultati>>() { stato = "503", errore = Vocabolario.MessaggioConnessione };
            }
            catch (Exception ex)
            {
                // The alert tag errorImpegnativeHttpAslSelrator is the one this method shares with
                // the Welsano loader.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorImpegnativeHttpAslSelrator", true).ConfigureAwait(true);
                return new Response<List<Risultati>>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
            }
        }

        #endregion

        #region WELSANO

        /// <summary>
        /// Loads Welsano appointments. The deserialized list type is the same one that
        /// ImpegnativaPrenotataPridaNex and AnnullaImpegnativaAsl accept back.
        /// </summary>
        public static async Task<Response<List<ResponseAppuntamentiPridaNex>>> AppuntamentiHttpPridaNex(Utenza utente)
        {

          

            try
            {
                if (await ControlloConnessione().ConfigureAwait(true))
                {
                    String codCLiente = await Informazioni.GetAsyncCodiceCliente().ConfigureAwait(true);
                    String codApp = await Informazioni.GetAsyncCodiceApp().ConfigureAwait(true);
                    String versioneApp = await Informazioni.GetAsyncVersioneApp().ConfigureAwait(true);
                    String os = await Informazioni.GetAsyncOs().ConfigureAwait(true);
                    String versioneOs = await Informazioni.GetAsyncVersioneOs().ConfigureAwait(true);
                    String deviceToken = await Informazioni.GetAsyncDeviceToken().ConfigureAwait(true);



                    dynamic dynamicObj = new System.Dynamic.ExpandoObject();

                    // The branch order is identical to ImpegnativeHttpAslSelrator; only the
                    // response type and the service differ.
                    if (utente != null
                        && !string.IsNullOrWhiteSpace(utente.CF)
                        && !string.IsNullOrWhiteSpace(utente.CATEGORIA)
                        && !string.IsNullOrWhiteSpace(utente.assistitoPerAccesso)
                        && utente.assistitoPerAccesso.Equals("false")
                        && !string.IsNullOrWhiteSpace(utente.EMAIL)
                        && !string.IsNullOrWhiteSpace(utente.PASSWORD)

                        && !string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken))
                    {


                        // In the first branch the payload matches the Selrator one key for key,
                        // credentials included.
                        dynamicObj.idfiscale = utente.CF;
                        dynamicObj.assistitoPerAccesso = utente.assistitoPerAccesso;
                        dynamicObj.categoria = utente.CATEGORIA;
                        dynamicObj.email = utente.EMAIL;
                        dynamicObj.password = utente.PASSWORD;

                        dynamicObj.codCliente = codCLiente;
                        dynamicObj.codApp = codApp;
                        dynamicObj.versioneApp = versioneApp;
                        dynamicObj.os = os;
                        dynamicObj.versioneOs = versioneOs;
                        dynamicObj.deviceToken = deviceToken;

                        // Each branch posts to JsonString.WELSANO, and the reply is deserialized
                        // as a list of ResponseAppuntamentiPridaNex instead of Risultati.
                        var response = await CallServicePost(dynamicObj, JsonString.WELSANO);
                        Console.WriteLine(response);


                        return JsonConvert.DeserializeObject<Response<List<ResponseAppuntamentiPridaNex>>>(response, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    }

                    else if (utente != null
                        && !string.IsNullOrWhiteSpace(utente.CF)
                        && !string.IsNullOrWhiteSpace(utente.CATEGORIA)
                        && !string.IsNullOrWhiteSpace(utente.assistitoPerAccesso)
                        && utente.assistitoPerAccesso.Equals("false")

                        && !string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken))
                    {


                        // Direct access without credentials: the email and password keys are left
                        // out, not sent blank.
                        dynamicObj.idfiscale = utente.CF;
                        dynamicObj.assistitoPerAccesso = utente.assistitoPerAccesso;
                        dynamicObj.categoria = utente.CATEGORIA;

                        dynamicObj.codCliente = codCLiente;
                        dynamicObj.codApp = codApp;
                        dynamicObj.versioneApp = versioneApp;
                        dynamicObj.os = os;
                        dynamicObj.versioneOs = versioneOs;
                        dynamicObj.deviceToken = deviceToken;

                        var response = await CallServicePost(dynamicObj, JsonString.WELSANO);
                        Console.WriteLine(response);


                       return JsonConvert.DeserializeObject<Response<List<ResponseAppuntamentiPridaNex>>>(response, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    }

                    else if (utente != null
                        && !string.IsNullOrWhiteSpace(utente.CF)
                        && !string.IsNullOrWhiteSpace(utente.CATEGORIA)
                        && !string.IsNullOrWhiteSpace(utente.assistitoPerAccesso)
                        && utente.assistitoPerAccesso.Equals("true")

                        && !string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken))
                    {


                        // The assisted branch sends the same key set as the one above, with
                        // assistitoPerAccesso set to "true".
                        dynamicObj.idfiscale = utente.CF;
                        dynamicObj.assistitoPerAccesso = utente.assistitoPerAccesso;
                        dynamicObj.categoria = utente.CATEGORIA;

                        dynamicObj.codCliente = codCLiente;
                        dynamicObj.codApp = codApp;
                        dynamicObj.versioneApp = versioneApp;
                        dynamicObj.os = os;
                        dynamicObj.versioneOs = versioneOs;
                        dynamicObj.deviceToken = deviceToken;

                        var response = await CallServicePost(dynamicObj, JsonString.WELSANO);
                        Console.WriteLine(response);


                        return JsonConvert.DeserializeObject<Response<List<ResponseAppuntamentiPridaNex>>>(response, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    }


                    // As in the Selrator method, an assistitoPerAccesso outside the two exact
                    // lowercase texts ends up here with 500.
                    return new Response<List<ResponseAppuntamentiPridaNex>>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };

                }
                return new Response<List<ResponseAppuntamentiPridaNex>>() { stato = "503", errore = Vocabolario.MessaggioConnessione };
            }
            catch (Exception ex)
            {
                // The alert is tagged with the same key as the Selrator method, so it cannot be
                // told apart by its tag alone.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorImpegnativeHttpAslSelrator", true).ConfigureAwait(true);
                return new Response<List<ResponseAppuntamentiPridaNex>>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
            }
        }

        #endregion

        #region ASL1 CYLALIA

        /// <summary>
        /// Loads the Cylalia summary for a direct-access user through Rest2, returning 503 when
        /// offline and 500 for missing values or exceptions.
        /// </summary>
        public static async Task<Response<Salutecylalia>> ImpegnativeHttpAsl1Cylalia(Utenza utente)
        {

            try
            {
                if (await ControlloConnessione().ConfigureAwait(true))
                {
                    String codCLiente = await Informazioni.GetAsyncCodiceCliente().ConfigureAwait(true);
                    String codApp = await Informazioni.GetAsyncCodiceApp().ConfigureAwait(true);
                    String versioneApp = await Informazioni.GetAsyncVersioneApp().ConfigureAwait(true);
                    String os = await Informazioni.GetAsyncOs().ConfigureAwait(true);
                    String versioneOs = await Informazioni.GetAsyncVersioneOs().ConfigureAwait(true);
                    String deviceToken = await Informazioni.GetAsyncDeviceToken().ConfigureAwait(true);


                    // Only direct-access users ("false") are accepted for Cylalia; delegated
                    // access always gets the generic 500 response.
                    if (utente != null
                        && !string.IsNullOrWhiteSpace(utente.CF)
                        && !string.IsNullOrWhiteSpace(utente.CATEGORIA)
                        && !string.IsNullOrWhiteSpace(utente.assistitoPerAccesso)
                        && utente.assistitoPerAccesso.Equals("false")
                        && !string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken))
                    {


                        // No payload object is built here. Rest2.ConnessionePostValue4 receives
                        // utente and the six identifiers as separate arguments, and its result is
                        // returned unchanged, so on success stato and errore come from Rest2.
                        return await new Rest2().ConnessionePostValue4(utente, codCLiente, codApp, versioneApp, os, versioneOs, deviceToken, JsonString.ASL1_CYLALIA).ConfigureAwait(true);


                    }



                    // Also reached for an assisted user or any value other than exactly "false",
                    // as well as for missing identifiers.
                    return new Response<Salutecylalia>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };

                }
                return new Response<Salutecylalia>() { stato = "503", errore = Vocabolario.MessaggioConnessione };
            }
            catch (Exception ex)
            {
                // The alert tag is errorImpegnativeHttpAsl1Cylalia.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorImpegnativeHttpAsl1Cylalia", true).ConfigureAwait(true);
                return new Response<Salutecylalia>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
            }
        }


        /// <summary>
        /// Fetches Cylalia prescriptions for the data previously returned for this user. A null
        /// data argument gives the generic 500 response.
        /// </summary>
        public static async Task<Response<List<Result2new>>> PrescrizioniAsl1Cylalia(Utenza utente, Result4new data)
        {
            try
            {
                if (await ControlloConnessione().ConfigureAwait(true))
                {
                    String codCLiente = await Informazioni.GetAsyncCodiceCliente().ConfigureAwait(true);
                    String codApp = await Informazioni.GetAsyncCodiceApp().ConfigureAwait(true);
                    String versioneApp = await Informazioni.GetAsyncVersioneApp().ConfigureAwait(true);
                    String os = await Informazioni.GetAsyncOs().ConfigureAwait(true);
                    String versioneOs = await Informazioni.GetAsyncVersioneOs().ConfigureAwait(true);
                    String deviceToken = await Informazioni.GetAsyncDeviceToken().ConfigureAwait(true);

                    // Besides the checks of the summary loader, data must be non-null; a null
                    // utente or data gives 500 before any field is read.
                    if (utente != null
                        && data!= null
                        && !string.IsNullOrWhiteSpace(utente.CF)
                        && !string.IsNullOrWhiteSpace(utente.CATEGORIA)
                        && !string.IsNullOrWhiteSpace(utente.assistitoPerAccesso)
                        && utente.assistitoPerAccesso.Equals("false")
                        && !string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken))
                    {

                        // Rest2.ConnessionePostValueConVal2 gets data together with the fixed text
                        // InfoAMT and the prescriptions endpoint. Whatever it returns is passed
                        // straight back.
                        return await new Rest2().ConnessionePostValueConVal2(utente, codCLiente, codApp, versioneApp, os, versioneOs, deviceToken, data, "InfoAMT", JsonString.ASL1_PRESCRIZIONI_CYLALIA).ConfigureAwait(true);


                    }



                    return new Response<List<Result2new>>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
                }
                return new Response<List<Result2new>>() { stato = "503", errore = Vocabolario.MessaggioConnessione };
            }
            catch (Exception ex)
            {
                // The alert tag is errorImpegnativePrescrizioniCylalia.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorImpegnativePrescrizioniCylalia", true).ConfigureAwait(true);
                return new Response<List<Result2new>>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
            }
        }

        /// <summary>
        /// Sends a booking request through Rest2.ConnessionePostValuePre to
        /// ASL1_PRENOTABILITA_CYLALIA for a direct-access user, passing data and a Result4 reply.
        /// data must be non-null, but risposta is forwarded unchecked, so a null risposta reaches
        /// Rest2 as null. The trailing fixed arguments, DateDisp, an empty string and false, are
        /// the same in both overloads.
        /// </summary>
        public static async Task<Response<String>> PrenotaHttpAsl1Cylalia(Utenza utente, Result4new data, Result4 risposta)
        {
            try
            {
                if (await ControlloConnessione().ConfigureAwait(true))
                {
                    

                    String codCLiente = await Informazioni.GetAsyncCodiceCliente().ConfigureAwait(true);
                    String codApp = await Informazioni.GetAsyncCodiceApp().ConfigureAwait(true);
                    String versioneApp = await Informazioni.GetAsyncVersioneApp().ConfigureAwait(true);
                    String os = await Informazioni.GetAsyncOs().ConfigureAwait(true);
                    String versioneOs = await Informazioni.GetAsyncVersioneOs().ConfigureAwait(true);
                    String deviceToken = await Informazioni.GetAsyncDeviceToken().ConfigureAwait(true);

                    // Only direct access ("false") passes. The guard is the same as in
                    // PrescrizioniAsl1Cylalia.
                    if (utente != null
                        && data != null
                        && !string.IsNullOrWhiteSpace(utente.CF)
                        && !string.IsNullOrWhiteSpace(utente.CATEGORIA)
                        && !string.IsNullOrWhiteSpace(utente.assistitoPerAccesso)
                        && utente.assistitoPerAccesso.Equals("false")
                        && !string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken))
                    {

                        // The Rest2 result is returned as is; stato and errore on success are
                        // whatever ConnessionePostValuePre sets.
                        return await new Rest2().ConnessionePostValuePre(utente, codCLiente, codApp, versioneApp, os, versioneOs, deviceToken, data, risposta, JsonString.ASL1_PRENOTABILITA_CYLALIA, "DateDisp", "", false).ConfigureAwait(true);
                        


                    }



                    return new Response<String>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
                }
                return new Response<String>() { stato = "503", errore = Vocabolario.MessaggioConnessione };
            }
            catch (Exception ex)
            {
                // The alert tag errorImpegnativePrenotaHttpCylalia is shared with the
                // ResultCittadino overload below.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorImpegnativePrenotaHttpCylalia", true).ConfigureAwait(true);
                return new Response<String>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
            }
        }

        /// <summary>
        /// Overload for a ResultCittadino reply. C# chooses it over the Result4 one by the
        /// compile-time type of the third argument. Guard, endpoint, fixed arguments and alert tag
        /// all match the other overload, so the two differ only in the type handed to
        /// ConnessionePostValuePre.
        /// </summary>
        public static async Task<Response<String>> PrenotaHttpAsl1Cylalia(Utenza utente, Result4new data, ResultCittadino risposta)
        {
            try
            {
                if (await ControlloConnessione().ConfigureAwait(true))
                {
                    String codCLiente = await Informazioni.GetAsyncCodiceCliente().ConfigureAwait(true);
                    String codApp = await Informazioni.GetAsyncCodiceApp().ConfigureAwait(true);
                    String versioneApp = await Informazioni.GetAsyncVersioneApp().ConfigureAwait(true);
                    String os = await Informazioni.GetAsyncOs().ConfigureAwait(true);
                    String versioneOs = await Informazioni.GetAsyncVersioneOs().ConfigureAwait(true);
                    String deviceToken = await Informazioni.GetAsyncDeviceToken().ConfigureAwait(true);

                    // The guard is identical to the Result4 overload; risposta is again not
                    // null-checked.
                    if (utente != null
                        && data != null
                        && !string.IsNullOrWhiteSpace(utente.CF)
                        && !string.IsNullOrWhiteSpace(utente.CATEGORIA)
                        && !string.IsNullOrWhiteSpace(utente.assistitoPerAccesso)
                        && utente.assistitoPerAccesso.Equals("false")
                        && !string.IsNullOrWhiteSpace(codCLiente)
                        && !string.IsNullOrWhiteSpace(codApp)
                        && !string.IsNullOrWhiteSpace(versioneApp)
                        && !string.IsNullOrWhiteSpace(os)
                        && !string.IsNullOrWhiteSpace(versioneOs)
                        && !string.IsNullOrWhiteSpace(deviceToken))
                    {

                        // The call is the same as in the other overload apart from the type of
                        // risposta, so a change to the fixed arguments belongs in both.
                        return await new Rest2().ConnessionePostValuePre(utente, codCLiente, codApp, versioneApp, os, versioneOs, deviceToken, data, risposta, JsonString.ASL1_PRENOTABILITA_CYLALIA, "DateDisp", "", false).ConfigureAwait(true);



                    }



                    return new Response<String>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
                }
                return new Response<String>() { stato = "503", errore = Vocabolario.MessaggioConnessione };
            }
            catch (Exception ex)
            {
                // Because both overloads use this tag, an alert does not show which of them
                // failed.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorImpegnativePrenotaHttpCylalia", true).ConfigureAwait(true);
                return new Response<String>() { stato = "500", errore = Vocabolario.messaggioErroreGenerico };
            }
        }


        #endregion
    }
}
