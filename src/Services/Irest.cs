/*
 * Declares the Refit contract from which Rest builds its HTTP clients: one form-encoded token POST
 * whose reply is read straight into T, and JSON POST and GET calls whose reply is read into the
 * Response<T> envelope. Every envelope call carries the same headers for the WsO2 credential, API
 * version, platform, app version, user token and the sviluppo flag. The overloads differ only in
 * an extra codiceStruttura or dataRicerca header, or a dictionary sent as query parameters. Rest
 * picks one by which of its optional arguments are blank or null. Refit raises ApiException for a
 * non-success status, and Rest turns that into an envelope.
 */
using AlleLin.Models;
using Refit;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading.Tasks;

namespace AlleLin.Services
{
    /// <summary>
    /// J is the request body type and T the deserialized result; both must be reference types.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public interface Irest<J, T, TKey> where T : class where J : class
    {
        /// <summary>
        /// Refit writes the public properties of payload as form fields. Rest passes its Basic
        /// credential here as Authorization, not the stored WsO2 token that the envelope calls use.
        /// </summary>
        [Post("/token")]
        [Headers("Content-Type: application/x-www-form-urlencoded; charset=UTF-8", "Authorization: {Authorization}")]
        Task<T> PostUrlEncoded([Body(BodySerializationMethod.UrlEncoded)] J payload, [Header("Authorization")] string Authorization);


        /// <summary>
        /// The Authorization value is the stored app token, which holds its "Bearer " prefix. The
        /// lowercase authorization parameter carries the user token read at construction, in its
        /// own x-access-token header. Header parameters that are null are left out by Refit.
        /// </summary>
        [Post("/")]
        [Headers("Content-type: application/json", "Authorization: Bearer {Authorization}", "apiVersion: {apiVersion}", "OsPlatform: {OsPlatform}", "VersioneInCorso: {VersioneInCorso}", "x-access-token: {authorization}")]
        Task<Response<T>> PostJson([Body(BodySerializationMethod.Serialized)] J payload, [Header("Authorization")] string Authorization, [Header("apiVersion")] string apiVersion, [Header("OsPlatform")] string OsPlatform, [Header("VersioneInCorso")] string VersioneInCorso, [Header("x-access-token")] string authorization, [Header("codiceStruttura")] string codiceStruttura, [Header("sviluppo")] bool sviluppo);

        /// <summary>
        /// Adds a dataRicerca header. Rest.ConnessionePost uses this overload only when reg is
        /// false, dataRicerca is non-blank and data is null.
        /// </summary>
        [Post("/")]
        [Headers("Content-type: application/json", "Authorization: Bearer {Authorization}", "apiVersion: {apiVersion}", "OsPlatform: {OsPlatform}", "VersioneInCorso: {VersioneInCorso}", "x-access-token: {authorization}")]
        Task<Response<T>> PostJson([Body(BodySerializationMethod.Serialized)] J payload, [Header("Authorization")] string Authorization, [Header("apiVersion")] string apiVersion, [Header("OsPlatform")] string OsPlatform, [Header("VersioneInCorso")] string VersioneInCorso, [Header("x-access-token")] string authorization, [Header("codiceStruttura")] string codiceStruttura, [Header("sviluppo")] bool sviluppo, [Header("dataRicerca")] string dataRicerca);

        /// <summary>
        /// Overload that sends the dictionary as query parameters. Rest chooses it when reg is set, or
        /// when data is non-null together with a dataRicerca.
        /// </summary>
        [Post("/")]
        [Headers("Content-type: application/json", "Authorization: Bearer {Authorization}", "apiVersion: {apiVersion}", "OsPlatform: {OsPlatform}", "VersioneInCorso: {VersioneInCorso}", "x-access-token: {authorization}")]
        Task<Response<T>> PostJson([Body(BodySerializationMethod.Serialized)] J payload, [Header("Authorization")] string Authorization, [Header("apiVersion")] string apiVersion, [Header("OsPlatform")] string OsPlatform, [Header("VersioneInCorso")] string VersioneInCorso, [Header("x-access-token")] string authorization, [Header("codiceStruttura")] string codiceStruttura, [Header("sviluppo")] bool sviluppo, [Query] Dictionary<string, object> data);

        /// <summary>
        /// Sends no body. Rest.ConnessioneGet calls this form when dataRicerca is blank and passes
        /// strutturaPreferita as codiceStruttura.
        /// </summary>
        [Get("/")]
        [Headers("Content-type: application/json", "Authorization: Bearer {Authorization}", "apiVersion: {apiVersion}", "OsPlatform: {OsPlatform}", "VersioneInCorso: {VersioneInCorso}", "x-access-token: {authorization}")]
        Task<Response<T>> GetJson([Header("Authorization")] string Authorization, [Header("apiVersion")] string apiVersion, [Header("OsPlatform")] string OsPlatform, [Header("VersioneInCorso")] string VersioneInCorso, [Header("x-access-token")] string authorization, [Header("codiceStruttura")] string codiceStruttura, [Header("sviluppo")] bool sviluppo);

        /// <summary>
        /// Same GET with a dataRicerca header, used by Rest.ConnessioneGet for a non-blank
        /// dataRicerca.
        /// </summary>
        [Get("/")]
        [Headers("Content-type: application/json", "Authorization: Bearer {Authorization}", "apiVersion: {apiVersion}", "OsPlatform: {OsPlatform}", "VersioneInCorso: {VersioneInCorso}", "x-access-token: {authorization}")]
        Task<Response<T>> GetJson([Header("Authorization")] string Authorization, [Header("apiVersion")] string apiVersion, [Header("OsPlatform")] string OsPlatform, [Header("VersioneInCorso")] string VersioneInCorso, [Header("x-access-token")] string authorization, [Header("codiceStruttura")] string codiceStruttura, [Header("sviluppo")] bool sviluppo, [Header("dataRicerca")] string dataRicerca);

        /// <summary>
        /// The dictionary entries become query parameters, such as codIstat from
        /// Rest.ConnessioneGetComuni. No codiceStruttura header is sent, so
        /// Rest.ConnessioneGetParams uses this overload for a blank structure code.
        /// </summary>
        [Get("/")]
        [Headers("Content-type: multipart/form-data", "Authorization: Bearer {Authorization}", "apiVersion: {apiVersion}", "OsPlatform: {OsPlatform}", "VersioneInCorso: {VersioneInCorso}", "x-access-token: {authorization}")]
        Task<Response<T>> GetjsonParameter([Header("Authorization")] string Authorization, [Header("apiVersion")] string apiVersion, [Header("OsPlatform")] string OsPlatform, [Header("VersioneInCorso")] string VersioneInCorso, [Header("x-access-token")] string authorization, [Header("sviluppo")] bool sviluppo, [Query] Dictionary<string, object> data);

        /// <summary>
        /// Same query GET plus the codiceStruttura header, chosen by Rest.ConnessioneGetParams for
        /// a non-blank codStruttura.
        /// </summary>
        [Get("/")]
        [Headers("Content-type: multipart/form-data", "Authorization: Bearer {Authorization}", "apiVersion: {apiVersion}", "OsPlatform: {OsPlatform}", "VersioneInCorso: {VersioneInCorso}", "x-access-token: {authorization}")]
        Task<Response<T>> GetjsonParameterStruttura([Header("Authorization")] string Authorization, [Header("apiVersion")] string apiVersion, [Header("OsPlatform")] string OsPlatform, [Header("VersioneInCorso")] string VersioneInCorso, [Header("x-access-token")] string authorization, [Header("codiceStruttura")] string codiceStruttura, [Header("sviluppo")] bool sviluppo, [Query] Dictionary<string, object> data);
    }

}
