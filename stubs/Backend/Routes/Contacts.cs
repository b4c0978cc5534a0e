// Stand-in for the CUP backend: the family contacts of the signed-in account — add in two steps (aggiungiContattoStep1:
// personal data, checked against the codice fiscale; AggiungiNuovoContatto: residence and contacts), edit a contact or
// the profile (modAssistito), delete a contact (EliminaContatto), delete the account (eliminaAccount).
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using static Backend.Routes.Login;
using static Backend.Routes.Registration;

namespace Backend.Routes
{
    public static class Contacts
    {
        public static void Map(RouteGroupBuilder api, State s)
        {
            // Body and answer DatiUtenza: the field errors come back as error<Campo>/error<Campo>Message with controlloStep2 false.
            api.MapPost(Api.Key("aggiungiContattoStep1"), async (HttpRequest req) =>
            {
                var o = await Body(req);
                return Utente(req, s, (a, _) =>
                {
                    var e = DatiPersonali(s, o, a);
                    o["controlloStep2"] = e.Count == 0;
                    if (e.Count > 0) return Api.Ok(o);
                    var c = Contatto(a, Str(o, "codiceFiscale"));
                    if (c == null) a.contatti.Add(c = new JsonObject { ["idAnagrafica"] = NuovoId(s), ["medico"] = false });
                    foreach (var k in CampiAnagrafici) c[k] = o[k]?.DeepClone();
                    o["messaggioSuccessoRegistrazione"] = $"{Str(o, "nome")} {Str(o, "cognome")} è tra i tuoi contatti: completa i suoi recapiti";
                    return Api.Ok(o);
                });
            });

            api.MapPost(Api.Key("AggiungiNuovoContatto"), async (HttpRequest req) =>
            {
                var o = await Body(req);
                return Utente(req, s, (a, _) =>
                {
                    if (Contatto(a, Str(o, "codiceFiscale")) is not { } c) return Api.Refuse("Inserisci prima i dati anagrafici del contatto", o);
                    bool ok = DatiContatto(s, o, false).Count == 0;
                    o["controlloStep3"] = ok;
                    if (ok)
                    {
                        Copia(o, c);
                        o["messaggioSuccessoRegistrazione"] = $"{Str(c, "nome")} {Str(c, "cognome")} è stato aggiunto alla tua rubrica";
                    }
                    return Api.Ok(o);
                });
            });

            // A contact, or the account holder (profile), by codiceFiscale: residence, citizenship, civil state, phones, e-mail.
            api.MapPost(Api.Key("modAssistito"), async (HttpRequest req) =>
            {
                var o = await Body(req);
                return Utente(req, s, (a, _) =>
                {
                    string cf = Str(o, "codiceFiscale");
                    bool titolare = Eq(Str(a.utente, "codiceFiscale"), cf);
                    if ((titolare ? a.utente : Contatto(a, cf)) is not { } p) return Api.Refuse("Contatto non trovato");
                    var e = DatiContatto(s, o, titolare);
                    if (titolare && s.Data.accounts.Any(x => x != a && Eq(Str(x.utente, "email"), Str(o, "email")))) Err(o, e, "Email", "Questa email è già associata a un altro account");
                    o["controlloStep3"] = e.Count == 0;
                    if (e.Count > 0) return Api.Ok(o);
                    Copia(o, p);
                    o["messaggioSuccessoRegistrazione"] = "Dati aggiornati correttamente";
                    return Api.Ok(o);
                });
            });

            // Body {codiceFiscale}.
            api.MapPost(Api.Key("EliminaContatto"), async (HttpRequest req) =>
            {
                string cf = Str(await Body(req), "codiceFiscale");
                return Utente(req, s, (a, _) =>
                {
                    if (Eq(Str(a.utente, "codiceFiscale"), cf)) return Api.Refuse("Non puoi eliminare il titolare dell'account: usa Elimina account");
                    if (Contatto(a, cf) is not { } c) return Api.Refuse("Contatto non trovato");
                    a.contatti.Remove(c);
                    return Api.Ok($"{Str(c, "nome")} {Str(c, "cognome")} è stato eliminato dai tuoi contatti");
                });
            });

            // Body {psw} = SHA-512 of the password. The account and its sessions end.
            api.MapPost(Api.Key("eliminaAccount"), async (HttpRequest req) =>
            {
                string psw = Str(await Body(req), "psw");
                return Utente(req, s, (a, _) =>
                {
                    if (!a.HashOk(psw)) return Api.Refuse("Password non corretta");
                    s.Data.accounts.Remove(a);
                    foreach (var k in s.Sessioni.Where(x => x.Value.account == a).Select(x => x.Key).ToList()) s.Sessioni.TryRemove(k, out _);
                    Email(Str(a.utente, "email"), "Account AlleLin eliminato", $"l'account {a.username} e i dati dei suoi contatti sono stati eliminati.");
                    return Api.Ok("Il tuo account è stato eliminato");
                });
            });
        }

        static JsonObject Contatto(Account a, string cf) => a.contatti.Find(c => Eq(Str(c, "codiceFiscale"), cf));

        static void Copia(JsonObject da, JsonObject a) { foreach (var k in CampiContatto) a[k] = da[k]?.DeepClone(); }
    }
}
