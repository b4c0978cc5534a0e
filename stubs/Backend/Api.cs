// Stand-in for the CUP backend / WsO2 gateway: shared helpers for the API handlers
// (envelope, service URLs, the 404 for services not implemented yet).
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Backend
{
    public static class Api
    {
        // Route of a service under the api group: "servizi/<key>".
        public static string Key(string key) => "servizi/" + key;

        // http://<host>/<contesto>/1.0.0 of the request (the gateway context it came through).
        public static string Gateway(HttpRequest req)
        {
            string path = req.Path.Value;
            return $"{req.Scheme}://{req.Host}{req.PathBase}{path[..path.IndexOf("/api/", StringComparison.Ordinal)]}";
        }

        // Absolute URL of a service, on the host, context and API version of the request.
        public static string Url(HttpRequest req, string key) => $"{Gateway(req)}/api/{Settings.ApiVersion}/appecupt/{Key(key)}";

        public static IResult Ok(object data) => Results.Json(new { stato = "200", errore = "", data });

        // A business refusal: HTTP 200 with errore set (what the app reads on its error paths).
        public static IResult Refuse(string errore, object data = null, string stato = "500") => Results.Json(new { stato, errore, data });

        public static IResult Error(int status, string errore) => Results.Json(new { stato = status.ToString(), errore, data = (object)null }, statusCode: status);

        public static string Struttura(HttpRequest req) => req.Headers["struttura"].ToString();

        public static void MapUnknown(RouteGroupBuilder api) =>
            api.Map(Key("{key}/{**tail}"), (string key) => Results.Text($"servizio '{key}' non disponibile nel backend di prova", statusCode: 404));
    }
}
