// Stand-in for the WsO2 gateway: client-credentials token, bearer check on every API call,
// and the static images (facility logos, tutorial pictures) it serves without a token.
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Backend
{
    public static class Gateway
    {
        const int ExpiresIn = 3600;
        static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

        public static void Map(WebApplication app, State s)
        {
            app.MapPost("/token", async (HttpRequest req) =>
            {
                // The client is read only from a Basic Authorization header; WSO2 API Manager also
                // accepts client_id and client_secret in the form body.
                if (!ClientOk(s, req.Headers.Authorization.ToString()))
                    return Results.Json(new { error = "invalid_client", error_description = "credenziali client non valide" }, statusCode: 401);
                var form = req.HasFormContentType ? await req.ReadFormAsync() : null;
                // Only the client_credentials grant is served here, while WSO2 API Manager also
                // offers other OAuth2 grants such as password and refresh_token.
                if (form?["grant_type"].ToString() != "client_credentials")
                    return Results.Json(new { error = "unsupported_grant_type" }, statusCode: 400);
                string token = Guid.NewGuid().ToString("N");
                s.Tokens[token] = DateTime.UtcNow.AddSeconds(ExpiresIn);
                return Results.Json(new { access_token = token, scope = "am_application_scope default", token_type = "Bearer", expires_in = ExpiresIn });
            });

            // {Protocollo}://{Host}/{imageUrl}/{name}.png and the WsO2 form /{contesto}/1.0.0/{imageUrl}/{name}.png
            Delegate image = (string name) =>
                s.Struttura(name) != null || s.Data.tutorial.Values.Any(l => l.Any(x => x.path == name + ".png"))
                    ? Results.Bytes(BlankPng, "image/png") : Results.NotFound();
            app.MapGet($"/{Settings.ImageUrl}/{{name}}.png", image);
            foreach (var contesto in new[] { Settings.ContestoWsO2, Settings.ContestoWsO2_local })
                app.MapGet($"/{contesto}/1.0.0/{Settings.ImageUrl}/{{name}}.png", image);
        }

        static bool ClientOk(State s, string authorization)
        {
            if (!authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return false;
            try { return s.Clients.Contains(Encoding.Latin1.GetString(Convert.FromBase64String(authorization[6..].Trim()))); }
            catch (FormatException) { return false; }
        }

        public static async ValueTask<object> RequireBearer(EndpointFilterInvocationContext ctx, EndpointFilterDelegate next)
        {
            string auth = ctx.HttpContext.Request.Headers.Authorization.ToString();
            var s = (State)ctx.HttpContext.RequestServices.GetService(typeof(State));
            if (auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                && s.Tokens.TryGetValue(auth[7..].Trim(), out var expiry) && expiry > DateTime.UtcNow)
                return await next(ctx);
            return Results.Json(new { error = "invalid_token", error_description = "token WsO2 mancante, sconosciuto o scaduto" }, statusCode: 401);
        }
    }
}
