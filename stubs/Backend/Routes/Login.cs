// Stand-in for the CUP backend: sign-in — Login (user token, preferred facility, its service flags and texts),
// the facility-side second login (credenzialiRemote, loginRemota), the push id (updateTokenNotifiche),
// the user's data (InfoPersonali, InfoContattoPersonale) and the pending booking (annullaPrenotazioneSospesa).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Backend.Routes
{
    public static class Login
    {
        static readonly string[] Testi = { "messaggioPrePagamento", "messaggioPrePrenotazione", "pre_annullamento", "piu_reparti", "avvisoHome" };

        public static void Map(RouteGroupBuilder api, State s)
        {
            api.MapPost(Api.Key("Login"), async (HttpRequest req) =>
            {
                var b = await Body(req);
                lock (s.Lock)
                {
                    var a = s.Data.accounts.Find(x => Eq(x.username, Str(b, "username")?.Trim()));
                    if (a == null || !a.PasswordOk(Str(b, "password")?.Trim()))
                        return Api.Refuse("Username o password non corretti", new { auth = false }, "401");
                    string token = Guid.NewGuid().ToString("N");
                    s.Sessioni[token] = new Accesso { account = a };
                    var st = s.Struttura(Str(a.utente, "strutturaPreferita"));
                    var d = new JsonObject
                    {
                        ["token"] = token, ["auth"] = true, ["struttura_preferita"] = st?.codice,
                        ["loginStruttura"] = st?.loginStruttura ?? false, ["visualizzaTermini"] = !a.terminiAccettati,
                        ["prenotazionePending"] = a.prenotazioneSospesa,
                    };
                    if (st != null)
                    {
                        foreach (var (k, v) in st.abilitazioni) d[k] = v;
                        d["servizioIsEnable"] = st.servizioAttivo && st.abilitazioni.GetValueOrDefault("servizioIsEnable");
                        foreach (var k in Testi) d[k] = st.messaggi.GetValueOrDefault(k) ?? s.Data.messaggi.GetValueOrDefault(k) ?? "";
                    }
                    return Api.Ok(d);
                }
            });

            // Body {password}: the app password, tried on the facility's own system. data = true when the user must still
            // sign in there (the app then shows its facility login popup), false when not needed or already done.
            api.MapPost(Api.Key("credenzialiRemote"), async (HttpRequest req) =>
            {
                var b = await Body(req);
                return Utente(req, s, (a, ses) =>
                {
                    string pw = Str(b, "password")?.Trim(), cod = Api.Struttura(req);
                    if (!a.PasswordOk(pw)) return Api.Refuse("Password non corretta");
                    var st = s.Struttura(cod);
                    if (st == null) return Api.Refuse("Struttura sconosciuta: '" + cod + "'");
                    if (st.loginStruttura && !ses.strutture.Contains(cod) && a.credenzialiStruttura.TryGetValue(cod, out var c) && c.password == pw)
                        ses.strutture.Add(cod);
                    return Api.Ok(st.loginStruttura && !ses.strutture.Contains(cod));
                });
            });

            // Body {username,password}: the user's account on the facility (header struttura).
            api.MapPost(Api.Key("loginRemota"), async (HttpRequest req) =>
            {
                var b = await Body(req);
                return Utente(req, s, (a, ses) =>
                {
                    string cod = Api.Struttura(req);
                    var st = s.Struttura(cod);
                    if (st == null || !st.loginStruttura) return Api.Refuse("La struttura non prevede un accesso separato");
                    if (!a.credenzialiStruttura.TryGetValue(cod, out var c) || !Eq(c.username, Str(b, "username")?.Trim()) || c.password != Str(b, "password")?.Trim())
                        return Api.Refuse("Credenziali " + st.descrizione + " non corrette");
                    ses.strutture.Add(cod);
                    return Api.Ok("Accesso a " + st.descrizione + " effettuato");
                });
            });

            // Body {tokenNotification}: the push player id at login, "" at logout; absent when the phone had none yet.
            api.MapPost(Api.Key("updateTokenNotifiche"), async (HttpRequest req) =>
            {
                var b = await Body(req);
                return Utente(req, s, (a, _) =>
                {
                    if (b.ContainsKey("tokenNotification"))
                    {
                        a.tokenNotifiche = Str(b, "tokenNotification");
                        Console.WriteLine($"[backend] notifiche {a.username}: " + (string.IsNullOrEmpty(a.tokenNotifiche) ? "disattivate" : "player id " + a.tokenNotifiche));
                    }
                    return Api.Ok(true);
                });
            });

            api.MapGet(Api.Key("InfoContattoPersonale"), (HttpRequest req) => Utente(req, s, (a, _) =>
            {
                var u = Persona(a.utente, true);
                u["strutturaPreferitaDescrizione"] = s.Struttura(Str(a.utente, "strutturaPreferita"))?.descrizione ?? "";
                return Api.Ok(u);
            }));

            // The family contacts (the account holder is not among them).
            api.MapGet(Api.Key("InfoPersonali"), (HttpRequest req) => Utente(req, s, (a, _) => Api.Ok(a.contatti.Select(c => Persona(c, false)).ToList())));

            api.MapGet(Api.Key("annullaPrenotazioneSospesa"), (HttpRequest req) => Utente(req, s, (a, _) =>
            {
                bool c = a.prenotazioneSospesa;
                a.prenotazioneSospesa = false;
                return Api.Ok(c ? "La prenotazione in sospeso è stata annullata" : "Nessuna prenotazione in sospeso da annullare");
            }));
        }

        static JsonObject Persona(JsonObject p, bool principale)
        {
            var o = (JsonObject)p.DeepClone();
            o["contattoPrincipale"] = principale;
            return o;
        }

        // Runs f for the account of the x-access-token header, under s.Lock; an unknown token is 401 (the app goes back to Login).
        public static IResult Utente(HttpRequest req, State s, Func<Account, Accesso, IResult> f)
        {
            lock (s.Lock)
                return s.Sessioni.TryGetValue(req.Headers["x-access-token"].ToString(), out var ses) && s.Data.accounts.Contains(ses.account)
                    ? f(ses.account, ses) : Api.Error(401, "sessione utente scaduta: accedi di nuovo");
        }

        // The JSON body (names as the app's models declare them, read case-insensitively); {} when absent.
        public static async Task<JsonObject> Body(HttpRequest req)
        {
            string text = await new StreamReader(req.Body).ReadToEndAsync();
            try { return JsonNode.Parse(text, new JsonNodeOptions { PropertyNameCaseInsensitive = true }) as JsonObject ?? new JsonObject(); }
            catch (System.Text.Json.JsonException) { return new JsonObject(); }
        }

        public static string Str(JsonObject o, string k) => o?[k] is JsonValue v ? v.ToString() : null;

        public static bool Vero(JsonObject o, string k) => o?[k] is JsonValue v && v.TryGetValue<bool>(out var b) && b;

        public static bool Eq(string a, string b) => !string.IsNullOrWhiteSpace(a) && string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
    }
}
