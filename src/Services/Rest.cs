/*
 * Turns server calls into Response<T> values, mapping failures to a status and message instead of
 * rethrowing them. The constructor reads the API version, platform, app version and development
 * flag, builds the Basic credential and reads the login token once. Each Connessione method then
 * builds a new Refit client over the shared handler, and the envelope calls send those values,
 * with the stored access_token_WsO2, as headers. ApiException gives its status name and body and
 * other exceptions give stato "500"; outside ConnessionePostEndoced, a 401 also awaits
 * Connessioni.RecezioneTokenWsO2 and shows the Login page. In development mode each caught failure
 * is also shown in an alert and written to the console.
 */
using AlleLin.Models;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.StringResources;
using AlleLin.Views.Forms;
using Refit;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlleLin.Services
{
    /// <summary>
    /// J is the request body type and T the payload expected from the server. The private fields
    /// are assigned only by the constructor, so an instance keeps the login token and resource
    /// values it read when created. A token saved later is seen only by a new instance.
    /// </summary>
    public class Rest<J, T> where J : class
    {
        /// <summary>
        /// Sent as the sviluppo header on every envelope call. It becomes true only when the
        /// Sviluppo resource reads "true" in any letter case: "TRUE" gives true, while "yes" or a
        /// blank value leaves false.
        /// </summary>
        private bool sviluppo = false;
        /// <summary>
        /// Basic credential used only by ConnessionePostEndoced; the envelope calls send the stored
        /// access_token_WsO2 value in the Authorization header instead.
        /// </summary>
        private string Authorization = "";
        private string platform = "";
        private string versione = "";
        /// <summary>
        /// User login token from secure storage, sent as x-access-token on every envelope call. It
        /// stays "" if the constructor fails before reading it.
        /// </summary>
        private string accessToken = "";
        private string apiVersion = "";
        /// <summary>
        /// One handler is shared by every HttpClient this instance creates, so the certificate
        /// callback set in the constructor covers all of its calls.
        /// </summary>
        HttpClientHandler httpClientHandler { get; set; } = new HttpClientHandler();
        public Rest()
        {
            try
            {
                apiVersion = AppResources.ApiVersion;
                platform = DeviceInfo.Platform.ToString();
                versione = AppResources.VersioneInCorso;
                if (!string.IsNullOrWhiteSpace(AppResources.Sviluppo) && AppResources.Sviluppo.ToLower() == "true")
                {
                    sviluppo = bool.Parse(AppResources.Sviluppo.ToLower());
                }
                // Only the exact string "true" selects the local key pair; any other value, "True"
                // included, uses the default consumer key and secret.
                if (AppResources.WsO2_key_local == "true")
                {
                    // The credential is Base64 of "key:secret" encoded as ISO-8859-1. Key "k" and
                    // secret "s" give "k:s", which is bytes 6B 3A 73, so Authorization becomes
                    // "Basic azpz".
                    Authorization = "Basic " + Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(AppResources.consumer_key_local + ":" + AppResources.consumer_secret_local));
                }
                else
                {
                    Authorization = "Basic " + Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(AppResources.consumer_key + ":" + AppResources.consumer_secret));
                }

                // The async read runs on the thread pool, and Result blocks the constructor until
                // it completes. A failure surfaces here as an AggregateException, which the catch
                // below handles.
                accessToken = Task.Run(async () => await SecureStorage.GetAsync("tokenLogin").ConfigureAwait(true)).Result;

                // A server certificate is accepted only when the platform reports no policy
                // errors. Because this is the last step, it is skipped when any earlier step
                // throws.
                httpClientHandler.ServerCertificateCustomValidationCallback
                           = (message, certificate, chain, sslPolicyErrors) => {
                               return sslPolicyErrors == SslPolicyErrors.None;
                           };
            }
            catch (Exception errorGeneric)
            {
                // Constructor failures are swallowed. Fields set before the failing step keep
                // their values, later ones keep their defaults ("" or false), and the instance is
                // still returned.
                if (AppResources.Sviluppo == "true")
                {
                    // The alert is queued to the main thread and not awaited, so the constructor
                    // goes on at once; the console line is written immediately.
                    Device.BeginInvokeOnMainThread(async () => { await Application.Current.MainPage.DisplayAlert("SVILUPPO", "catch Irest errorRestCotructor: " + errorGeneric.Message, "ok").ConfigureAwait(true); return; });
                    System.Console.WriteLine("errorRestCotructor : " + errorGeneric.Message.ToString());
                }
            }
        }

        /// <summary>
        /// Posts the form-encoded payload to exactly url using the Basic credential built in the
        /// constructor. The raw T is wrapped here because the endpoint does not return a
        /// Response&lt;T&gt; envelope.
        /// </summary>
        public async Task<Response<T>> ConnessionePostEndoced(J request, string url)
        {
            try
            {
                Response<T> ApiResponse = new Response<T>();

                Irest<J, T, string> api = RestService.For<Irest<J, T, string>>(new HttpClient(httpClientHandler) { BaseAddress = new System.Uri(url) }, new RefitSettings(new NewtonsoftJsonContentSerializer()));

                T apiData = await api.PostUrlEncoded(request, Authorization).ConfigureAwait(true);

                // A reply that reaches this point had a success status, because Refit throws
                // ApiException otherwise. So stato is fixed at "200" whether the server sent 200
                // or another 2xx code.
                ApiResponse.stato = "200";
                ApiResponse.errore = "";
                ApiResponse.data = apiData;

                return ApiResponse;
            }
            catch (ApiException errorApi)
            {
                Response<T> errorApiRespone = new Response<T>();

                // StatusCode.ToString() yields the enum name, so HttpStatusCode.BadRequest gives
                // "BadRequest" rather than "400". The success path and the other failure paths
                // store numeric strings.
                errorApiRespone.stato = errorApi.StatusCode.ToString();
                // errore holds the raw response body of the failed call.
                errorApiRespone.errore = errorApi.Content;

                if (AppResources.Sviluppo == "true")
                {
                    Device.BeginInvokeOnMainThread(async () => { await Application.Current.MainPage.DisplayAlert("SVILUPPO", "catch Irest errorApi: " + errorApi.Message, "ok").ConfigureAwait(true); return; });
                    System.Console.WriteLine("errorApi : " + errorApi.Message);
                }

                return errorApiRespone;
            }
            catch (HttpRequestException errorHttpRequest)
            {
                Response<T> errorApiRespone = new Response<T>();

                // Connection and protocol failures carry no server status, so "500" is set
                // locally.
                errorApiRespone.stato = "500";
                errorApiRespone.errore = errorHttpRequest.Message;

                if (AppResources.Sviluppo == "true")
                {
                    Device.BeginInvokeOnMainThread(async () => { await Application.Current.MainPage.DisplayAlert("SVILUPPO", "catch Irest errorHttpRequest: " + errorHttpRequest.Message, "ok").ConfigureAwait(true); return; });
                    System.Console.WriteLine("errorHttpRequest : " + errorHttpRequest.Message);
                }
                return errorApiRespone;
            }
            catch (Exception errorGeneric)
            {
                // Anything else also becomes stato "500" with the exception message, for example a
                // malformed or null url rejected while the client is built.
                Response<T> errorApiRespone = new Response<T>();

                errorApiRespone.stato = "500";
                errorApiRespone.errore = errorGeneric.Message;

                if (AppResources.Sviluppo == "true")
                {
                    Device.BeginInvokeOnMainThread(async () => { await Application.Current.MainPage.DisplayAlert("SVILUPPO", "catch Irest errorHttpRequest: " + errorGeneric.Message, "ok").ConfigureAwait(true); return; });
                    System.Console.WriteLine("errorHttpRequest : " + errorGeneric.Message);
                }
                return errorApiRespone;
            }
        }

        /// <summary>
        /// Picks the PostJson overload from its optional arguments. With reg true, data is sent as
        /// query parameters. Otherwise a blank dataRicerca sends only the basic headers, a
        /// non-blank one with null data adds the dataRicerca header, and a non-blank one with data
        /// sends the query parameters instead. The server's Response&lt;T&gt; envelope is returned
        /// as it arrives.
        /// </summary>
        public async Task<Response<T>> ConnessionePost(J request, string url, string strutturaPreferita = "", string dataRicerca = "", Dictionary<string, object> data = null, bool reg = false)
        {
            try
            {
                // Each call builds a new HttpClient and Refit proxy over the shared handler, with
                // url as the base address and Newtonsoft.Json for bodies.
                Irest<J, T, string> api = RestService.For<Irest<J, T, string>>(new HttpClient(httpClientHandler) { BaseAddress = new System.Uri(url) }, new RefitSettings(new NewtonsoftJsonContentSerializer()));

                // reg wins over dataRicerca: with reg true, dataRicerca is never sent, even when
                // it is non-blank.
                if (reg)
                {
                    // A blank stored WsO2 token is rewritten as "" and then read again for the
                    // Authorization header, so the call is still made when no token is stored.
                    if (string.IsNullOrWhiteSpace(await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true)))
                    { await SecureStorage.SetAsync("access_token_WsO2", "").ConfigureAwait(true); }
                    return await api.PostJson(request, await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true), apiVersion, platform, versione, accessToken, strutturaPreferita, sviluppo, data).ConfigureAwait(true);
                }
                else
                {
                    // Without dataRicerca, data is ignored, and neither the dataRicerca header nor
                    // query parameters are sent.
                    if (string.IsNullOrWhiteSpace(dataRicerca))
                    {
                        if (string.IsNullOrWhiteSpace(await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true)))
                        { await SecureStorage.SetAsync("access_token_WsO2", "").ConfigureAwait(true); }
                        return await api.PostJson(request, await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true), apiVersion, platform, versione, accessToken, strutturaPreferita, sviluppo).ConfigureAwait(true);
                    }
                    else
                    {
                        // When both are set, the query overload wins and dataRicerca is dropped.
                        // For example, dataRicerca "x" with data holding one key sends that key as
                        // a query parameter and no dataRicerca header.
                        if (data == null)
                        {
                            if (string.IsNullOrWhiteSpace(await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true)))
                            { await SecureStorage.SetAsync("access_token_WsO2", "").ConfigureAwait(true); }
                            return await api.PostJson(request, await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true), apiVersion, platform, versione, accessToken, strutturaPreferita, sviluppo, dataRicerca).ConfigureAwait(true);
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true)))
                            { await SecureStorage.SetAsync("access_token_WsO2", "").ConfigureAwait(true); }
                            return await api.PostJson(request, await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true), apiVersion, platform, versione, accessToken, strutturaPreferita, sviluppo, data).ConfigureAwait(true);
                        }
                    }
                }
            }
            catch (ApiException errorApi)
            {
                Response<T> errorApiRespone = new Response<T>();

                errorApiRespone.stato = errorApi.StatusCode.ToString();
                errorApiRespone.errore = errorApi.Content;

                // Only a 401 replaces the server body with "Sessione scaduta". RecezioneTokenWsO2
                // is awaited before the Login page is shown. If it throws, the exception leaves
                // this catch block and reaches the caller instead of an envelope.
                if (HttpStatusCode.Unauthorized == errorApi.StatusCode)
                {
                    errorApiRespone.errore = "Sessione scaduta";
                    await Connessioni.RecezioneTokenWsO2().ConfigureAwait(true);
                    // MainPage is replaced on the main thread with a fresh Login page inside a new
                    // NavigationPage, so the current pages are no longer displayed.
                    Device.BeginInvokeOnMainThread(() =>
                    { Application.Current.MainPage = new NavigationPage(new Login()); });
                }

                // The development alerts match only the exact string "true", unlike the
                // case-insensitive test that sets the sviluppo field.
                if (AppResources.Sviluppo == "true")
                {
                    Device.BeginInvokeOnMainThread(async () => { await Application.Current.MainPage.DisplayAlert("SVILUPPO", "catch Irest errorApi: " + errorApi.Message, "ok").ConfigureAwait(true); return; });
                    System.Console.WriteLine("errorApi : " + errorApi.Message);
                }

                return errorApiRespone;
            }
            catch (HttpRequestException errorHttpRequest)
            {
                Response<T> errorApiRespone = new Response<T>();

                errorApiRespone.stato = "500";
                errorApiRespone.errore = errorHttpRequest.Message;

                if (AppResources.Sviluppo == "true")
                {
                    Device.BeginInvokeOnMainThread(async () => { await Application.Current.MainPage.DisplayAlert("SVILUPPO", "catch Irest errorHttpRequest: " + errorHttpRequest.Message, "ok").ConfigureAwait(true); return; });
                    System.Console.WriteLine("errorHttpRequest : " + errorHttpRequest.Message);
                }
                return errorApiRespone;
            }
            catch (Exception errorGeneric)
            {
                Response<T> errorApiRespone = new Response<T>();

                errorApiRespone.stato = "500";
                errorApiRespone.errore = errorGeneric.Message;

                if (AppResources.Sviluppo == "true")
                {
                    Device.BeginInvokeOnMainThread(async () => { await Application.Current.MainPage.DisplayAlert("SVILUPPO", "catch Irest errorHttpRequest: " + errorGeneric.Message, "ok").ConfigureAwait(true); return; });
                    System.Console.WriteLine("errorHttpRequest : " + errorGeneric.Message);
                }
                return errorApiRespone;
            }
        }

        /// <summary>
        /// Sends a bodiless GET and returns the server's envelope. A blank dataRicerca picks the
        /// GetJson overload without the dataRicerca header; any other value adds it.
        /// </summary>
        public async Task<Response<T>> ConnessioneGet(string url, string strutturaPreferita = "", string dataRicerca = "")
        {
            try
            {
                // RFC 3986 resolution keeps a query written in url (…?codImpegnativa=…) on the request.
                Irest<J, T, string> api = RestService.For<Irest<J, T, string>>(new HttpClient(httpClientHandler) { BaseAddress = new System.Uri(url) }, new RefitSettings(new NewtonsoftJsonContentSerializer()) { UrlResolution = UrlResolutionMode.Rfc3986 });
                if (string.IsNullOrWhiteSpace(dataRicerca))
                {
                    await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true);
                    if (string.IsNullOrWhiteSpace(await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true)))
                    { await SecureStorage.SetAsync("access_token_WsO2", "").ConfigureAwait(true); }
                    // strutturaPreferita is passed as codiceStruttura even at its default "".
                    return await api.GetJson(await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true), apiVersion, platform, versione, accessToken, strutturaPreferita, sviluppo).ConfigureAwait(true);
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true)))
                    { await SecureStorage.SetAsync("access_token_WsO2", "").ConfigureAwait(true); }
                    return await api.GetJson(await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true), apiVersion, platform, versione, accessToken, strutturaPreferita, sviluppo, dataRicerca).ConfigureAwait(true);
                }
            }
            catch (ApiException errorApi)
            {
                Response<T> errorApiRespone = new Response<T>();

                errorApiRespone.stato = errorApi.StatusCode.ToString();
                errorApiRespone.errore = errorApi.Content;

                // As in ConnessionePost, a 401 ends on the Login page after RecezioneTokenWsO2
                // completes.
                if (HttpStatusCode.Unauthorized == errorApi.StatusCode)
                {
                    errorApiRespone.errore = "Sessione scaduta";
                    await Connessioni.RecezioneTokenWsO2().ConfigureAwait(true);
                    Device.BeginInvokeOnMainThread(() =>
                    { Application.Current.MainPage = new NavigationPage(new Login()); });
                }

                if (AppResources.Sviluppo == "true")
                {
                    Device.BeginInvokeOnMainThread(async () => { await Application.Current.MainPage.DisplayAlert("SVILUPPO", "catch Irest errorApi: " + errorApi.Message, "ok").ConfigureAwait(true); return; });
                    System.Console.WriteLine("errorApi : " + errorApi.Message);
                }

                return errorApiRespone;
            }
            catch (HttpRequestException errorHttpRequest)
            {
                Response<T> errorApiRespone = new Response<T>();

                errorApiRespone.stato = "500";
                errorApiRespone.errore = errorHttpRequest.Message;

                if (AppResources.Sviluppo == "true")
                {
                    Device.BeginInvokeOnMainThread(async () => { await Application.Current.MainPage.DisplayAlert("SVILUPPO", "catch Irest errorHttpRequest: " + errorHttpRequest.Message, "ok").ConfigureAwait(true); return; });
                    System.Console.WriteLine("errorHttpRequest : " + errorHttpRequest.Message);
                }
                return errorApiRespone;
            }
            catch (Exception errorGeneric)
            {
                Response<T> errorApiRespone = new Response<T>();

                errorApiRespone.stato = "500";
                errorApiRespone.errore = errorGeneric.Message;

                if (AppResources.Sviluppo == "true")
                {
                    Device.BeginInvokeOnMainThread(async () => { await Application.Current.MainPage.DisplayAlert("SVILUPPO", "catch Irest errorHttpRequest: " + errorGeneric.Message, "ok").ConfigureAwait(true); return; });
                    System.Console.WriteLine("errorHttpRequest : " + errorGeneric.Message);
                }
                return errorApiRespone;
            }
        }

        /// <summary>
        /// GET of the towns of the province istatProvincia on url, sent as the data parameter
        /// codIstat; the body and the two flags carry nothing for this request.
        /// </summary>
        public Task<Response<List<ResponseComuni>>> ConnessioneGetComuni(J request, bool autenticato, string url, string strutturaPreferita, bool sviluppo, string istatProvincia)
        {
            // A separate Rest is built because the result type here is List<ResponseComuni>,
            // whatever T this instance has, and its constructor reads the resources and login
            // token again. A non-blank strutturaPreferita makes ConnessioneGetParams choose the
            // codiceStruttura overload.
            return new Rest<J, List<ResponseComuni>>().ConnessioneGetParams(url, new Dictionary<string, object> { { "codIstat", istatProvincia } }, strutturaPreferita);
        }

        /// <summary>
        /// With a blank codStruttura the overload without the codiceStruttura header is used.
        /// Otherwise the structure code is sent as that header. In both cases data is passed in the
        /// query string.
        /// </summary>
        public async Task<Response<T>> ConnessioneGetParams(string url, Dictionary<string, object> data, string codStruttura = null)
        {
            try
            {
                // Unlike ConnessioneGet, this client sets no RFC 3986 resolution mode.
                Irest<J, T, string> api = RestService.For<Irest<J, T, string>>(new HttpClient(httpClientHandler) { BaseAddress = new System.Uri(url) }, new RefitSettings(new NewtonsoftJsonContentSerializer()));
                if (string.IsNullOrWhiteSpace(codStruttura))
                {
                    if (string.IsNullOrWhiteSpace(await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true)))
                    { await SecureStorage.SetAsync("access_token_WsO2", "").ConfigureAwait(true); }
                    return await api.GetjsonParameter(await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true), apiVersion, platform, versione, accessToken, sviluppo, data).ConfigureAwait(true);
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true)))
                    { await SecureStorage.SetAsync("access_token_WsO2", "").ConfigureAwait(true); }
                    await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true);
                    return await api.GetjsonParameterStruttura(await SecureStorage.GetAsync("access_token_WsO2").ConfigureAwait(true), apiVersion, platform, versione, accessToken, codStruttura, sviluppo, data).ConfigureAwait(true);
                }
            }
            catch (ApiException errorApi)
            {
                Response<T> errorApiRespone = new Response<T>();

                errorApiRespone.stato = errorApi.StatusCode.ToString();
                errorApiRespone.errore = errorApi.Content;

                // As in ConnessionePost, a 401 also awaits RecezioneTokenWsO2 and switches to the
                // Login page, so ConnessioneGetComuni gets the same handling.
                if (HttpStatusCode.Unauthorized == errorApi.StatusCode)
                {
                    errorApiRespone.errore = "Sessione scaduta";
                    await Connessioni.RecezioneTokenWsO2().ConfigureAwait(true);
                    Device.BeginInvokeOnMainThread(() =>
                    { Application.Current.MainPage = new NavigationPage(new Login()); });
                }

                if (AppResources.Sviluppo == "true")
                {
                    Device.BeginInvokeOnMainThread(async () => { await Application.Current.MainPage.DisplayAlert("SVILUPPO", "catch Irest errorApi: " + errorApi.Message, "ok").ConfigureAwait(true); return; });
                    System.Console.WriteLine("errorApi : " + errorApi.Message);
                }

                return errorApiRespone;
            }
            catch (HttpRequestException errorHttpRequest)
            {
                Response<T> errorApiRespone = new Response<T>();

                errorApiRespone.stato = "500";
                errorApiRespone.errore = errorHttpRequest.Message;

                if (AppResources.Sviluppo == "true")
                {
                    Device.BeginInvokeOnMainThread(async () => { await Application.Current.MainPage.DisplayAlert("SVILUPPO", "catch Irest errorHttpRequest: " + errorHttpRequest.Message, "ok").ConfigureAwait(true); return; });
                    System.Console.WriteLine("errorHttpRequest : " + errorHttpRequest.Message);
                }
                return errorApiRespone;
            }
            catch (Exception errorGeneric)
            {
                Response<T> errorApiRespone = new Response<T>();

                errorApiRespone.stato = "500";
                // General failures end here too. ConnessioneGetComuni returns this task unchanged,
                // so its callers receive these envelopes as well.
                errorApiRespone.errore = errorGeneric.Message;

                if (AppResources.Sviluppo == "true")
                {
                    Device.BeginInvokeOnMainThread(async () => { await Application.Current.MainPage.DisplayAlert("SVILUPPO", "catch Irest errorHttpRequest: " + errorGeneric.Message, "ok").ConfigureAwait(true); return; });
                    System.Console.WriteLine("errorHttpRequest : " + errorGeneric.Message);
                }
                return errorApiRespone;
            }
        }
    }
}
