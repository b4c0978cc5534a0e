/*
 * Describes a Refit HTTP client whose routes are all empty, so every call goes to the client's
 * base address and one client instance serves one endpoint. J is the request body type and T is
 * the payload the server wraps in Response<T>, except for the form-encoded post, which returns T
 * directly. The overloads differ only in which values they add: Authorization and x-access-token
 * tokens, API and app version, OS, the struttura and sviluppo headers, and optionally a
 * dataRicerca header or a dictionary of query values.
 */
using System.Threading.Tasks;
using Refit;
using System.Collections.Generic;
using AlleLin.Models;

namespace AlleLin.Services
{
    public interface Irest<J, T, in TKey>
    {
        /// <summary>
        /// Baseline JSON post; unlike the dictionary overload, it sends no Cache-Control header.
        /// </summary>
        [Headers("piattaforma: app", "Content-Type: application/json")]
        [Post("")]
        Task<Response<T>> PostJson([Body]J payload, [Header("Authorization")]string Authorization, [Header("apiversion")]string apiVersion, [Header("os")]string OsPlatform, [Header("versioneApp")]string VersioneInCorso, [Header("x-access-token")]string authorization, [Header("struttura")]string codiceStruttura, [Header("sviluppo")] bool sviluppo);


        /// <summary>
        /// Same as the baseline post plus a dataRicerca header, so the date travels as a header
        /// rather than in the body.
        /// </summary>
        [Headers("piattaforma: app", "Content-Type: application/json")]
        [Post("")]
        Task<Response<T>> PostJson([Body]J payload, [Header("Authorization")]string Authorization, [Header("apiversion")]string apiVersion, [Header("os")]string OsPlatform, [Header("versioneApp")]string VersioneInCorso, [Header("x-access-token")]string authorization, [Header("struttura")]string codiceStruttura, [Header("sviluppo")] bool sviluppo, [Header("dataRicerca")]string dataRicerca);

        /// <summary>
        /// The unattributed data dictionary is neither body nor header, so Refit adds its entries
        /// to the query string alongside the JSON body.
        /// </summary>
        [Headers("Cache-Control: no-cache", "piattaforma: app", "Content-Type: application/json")]
        [Post("")]
        Task<Response<T>> PostJson([Body]J payload, [Header("Authorization")]string Authorization, [Header("apiversion")]string apiVersion, [Header("os")]string OsPlatform, [Header("versioneApp")]string VersioneInCorso, [Header("x-access-token")]string authorization, [Header("struttura")]string codiceStruttura, [Header("sviluppo")] bool sviluppo, Dictionary<string, object> data);

        /// <summary>
        /// Plain GET with no body, carrying only the shared headers.
        /// </summary>
        [Headers("Cache-Control: no-cache", "piattaforma: app", "Content-Type: application/json")]
        [Get("")]
        Task<Response<T>> GetJson([Header("Authorization")]string Authorization, [Header("apiversion")]string apiVersion, [Header("os")]string OsPlatform, [Header("versioneApp")]string VersioneInCorso, [Header("x-access-token")]string authorization, [Header("struttura")]string codiceStruttura, [Header("sviluppo")] bool sviluppo);

        /// <summary>
        /// GET variant that adds the dataRicerca header.
        /// </summary>
        [Headers("Cache-Control: no-cache", "piattaforma: app", "Content-Type: application/json")]
        [Get("")]
        Task<Response<T>> GetJson([Header("Authorization")]string Authorization, [Header("apiversion")]string apiVersion, [Header("os")]string OsPlatform, [Header("versioneApp")]string VersioneInCorso, [Header("x-access-token")]string authorization, [Header("struttura")]string codiceStruttura, [Header("sviluppo")] bool sviluppo, [Header("dataRicerca")]string dataRicerca);

        /// <summary>
        /// GET whose dictionary entries become query parameters; it sends no struttura header,
        /// unlike GetjsonParameterStruttura.
        /// </summary>
        [Headers("Cache-Control: no-cache", "piattaforma: app", "Content-Type: application/json")]
        [Get("")]
        Task<Response<T>> GetjsonParameter([Header("Authorization")]string Authorization, [Header("apiversion")]string apiVersion, [Header("os")]string OsPlatform, [Header("versioneApp")]string VersioneInCorso, [Header("x-access-token")]string authorization, [Header("sviluppo")] bool sviluppo, Dictionary<string, object> data);

        /// <summary>
        /// Same query-dictionary GET, but it also sends the struttura header.
        /// </summary>
        [Headers("Cache-Control: no-cache", "piattaforma: app", "Content-Type: application/json")]
        [Get("")]
        Task<Response<T>> GetjsonParameterStruttura([Header("Authorization")]string Authorization, [Header("apiversion")]string apiVersion, [Header("os")]string OsPlatform, [Header("versioneApp")]string VersioneInCorso, [Header("x-access-token")]string authorization, [Header("struttura")]string codiceStruttura, [Header("sviluppo")] bool sviluppo, Dictionary<string, object> data);

        /// <summary>
        /// Posts the payload form-url-encoded with only an Authorization header and none of the
        /// fixed headers used elsewhere; the reply is read straight into T, not Response&lt;T&gt;.
        /// </summary>
        [Post("")]
        Task<T> PostUrlEncoded([Body(BodySerializationMethod.UrlEncoded)]J payload, [Header("Authorization")]string Authorization);
    }
}
