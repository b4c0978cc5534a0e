// Stand-in for the CUP backend: settings and the rest of the menu — the terms of service (TerminiServizio: a web page the
// app opens without tokens; accettaTermini), password change (urlCambioPassword) and "my data by e-mail" (infoPersonaliEmail).
// The class is not named Settings: inside Backend.Routes that name would hide Backend.Settings.
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using static Backend.Routes.Login;

namespace Backend.Routes
{
    public static class AccountSettings
    {
        public static void Map(RouteGroupBuilder api, State s)
        {
            api.MapGet(Api.Key("accettaTermini"), (HttpRequest req) => Utente(req, s, (a, _) =>
            {
                a.terminiAccettati = true;
                return Api.Ok("Grazie: hai accettato i termini del servizio");
            }));

            // Body {oldPassword, password}, both SHA-512.
            api.MapPost(Api.Key("urlCambioPassword"), async (HttpRequest req) =>
            {
                var b = await Body(req);
                return Utente(req, s, (a, _) =>
                {
                    string nuova = Str(b, "password");
                    if (!a.HashOk(Str(b, "oldPassword"))) return Api.Refuse("La password attuale non è corretta");
                    if (!Registration.IsSha512(nuova)) return Api.Refuse("Nuova password non valida");
                    if (a.HashOk(nuova)) return Api.Refuse("La nuova password deve essere diversa da quella attuale");
                    (a.passwordHash, a.password) = (nuova.ToLowerInvariant(), null);
                    return Api.Ok("Password modificata correttamente");
                });
            });

            api.MapGet(Api.Key("infoPersonaliEmail"), (HttpRequest req) => Utente(req, s, (a, _) =>
            {
                string m = Str(a.utente, "email");
                if (string.IsNullOrWhiteSpace(m)) return Api.Refuse("Nel tuo profilo non c'è un indirizzo email");
                var dati = new JsonObject { ["username"] = a.username, ["utente"] = a.utente.DeepClone(), ["contatti"] = new JsonArray(a.contatti.ConvertAll(c => (JsonNode)c.DeepClone()).ToArray()) };
                Registration.Email(m, "I tuoi dati su AlleLin", dati.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
                return Api.Ok("Ti abbiamo inviato i tuoi dati all'indirizzo " + m);
            }));
        }

        // The terms page, outside the bearer-checked group: the app loads the TerminiServizio URL straight into a WebView.
        public static void MapPublic(WebApplication app, State s)
        {
            foreach (var contesto in new[] { Settings.ContestoWsO2, Settings.ContestoWsO2_local })
                app.MapGet($"/{contesto}/1.0.0/api/{Settings.ApiVersion}/appecupt/{Api.Key("TerminiServizio")}", () => Results.Content(
                    $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Termini del servizio</title></head><body>{s.Data.termini}</body></html>", "text/html; charset=utf-8"));
        }
    }
}
