// Stand-in for the CUP backend: a patient's appointments at a facility (list in the model of the facility's
// family, cancel, receipt "cedolino", move, change of operator) and, in class Cup, what booking, appointments
// and payments share: per-family dispatch of shared keys, the calling patient, pending bookings, free slots.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Backend.Routes
{
    // What one caller (x-access-token) has in progress: a prescription taken in charge and the slots on screen,
    // or an appointment being moved.
    public class Pratica
    {
        public string cf, nome, cognome, email, struttura, sede, sub;
        public Impegnativa imp;
        public List<(Agenda a, DateTime t)> proposta = new();
        public Prenotazione mPren;
        public Appuntamento mApp, mNew;
        public (Agenda a, DateTime t)? mProp;
    }

    public class Ctx
    {
        public State s;
        public Data d => s.Data;
        public Dictionary<string, Pratica> pratiche = new();
        public int n = 1000;
        public string Id(string prefisso) => prefisso + (++n);
    }

    public static class Cup
    {
        public delegate IResult Handler(Ctx c, HttpRequest req, JsonNode body);
        static readonly ConditionalWeakTable<State, Ctx> ctxs = new();
        static readonly ConditionalWeakTable<RouteGroupBuilder, HashSet<string>> mapped = new();
        static readonly ConcurrentDictionary<string, Handler> handlers = new();
        static readonly string[] Giorni = { "Domenica", "Lunedì", "Martedì", "Mercoledì", "Giovedì", "Venerdì", "Sabato" };

        // Maps verb+key once per route group (keys differing only in case, e.g. PrimaDisponibilita/primaDisponibilita,
        // share the route); the handler is picked by the exact key and the flussoPrenotazione of the facility in the
        // header struttura (0 = any family). The body is read first, the handler runs under s.Lock.
        public static void On(RouteGroupBuilder api, State s, string verb, string key, int flusso, Handler h)
        {
            handlers[$"{verb} {key} {flusso}"] = h;
            if (!mapped.GetValue(api, _ => new HashSet<string>(StringComparer.OrdinalIgnoreCase)).Add(verb + " " + key)) return;
            api.MapMethods(Api.Key(key), new[] { verb }, async (HttpRequest req) =>
            {
                string text = await new StreamReader(req.Body).ReadToEndAsync();
                JsonNode body;
                try { body = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text); }
                catch (JsonException) { return Api.Error(400, "corpo della richiesta non valido"); }
                string k = req.Path.Value.Split('/').Last();
                var c = Context(s);
                lock (s.Lock)
                {
                    if (!s.Data.accounts.Contains(Chi(c, req))) return Api.Error(401, "sessione utente scaduta: accedi di nuovo");
                    var st = s.Struttura(Api.Struttura(req));
                    if (st == null) return Api.Refuse("Struttura non indicata o sconosciuta: '" + Api.Struttura(req) + "'");
                    if (!handlers.TryGetValue($"{verb} {k} {st.flussoPrenotazione}", out var h2) && !handlers.TryGetValue($"{verb} {k} 0", out h2))
                        return Api.Refuse($"Servizio '{k}' non previsto per la struttura {st.descrizione}");
                    return h2(c, req, body);
                }
            });
        }

        public static Ctx Context(State s) => ctxs.GetValue(s, Init);

        // Seed dates made absolute, free slots built (giorni x orari, in the future, minus booked ones).
        static Ctx Init(State s)
        {
            var d = s.Data;
            foreach (var i in d.impegnative) i.emessa = Abs(i.emessa);
            foreach (var a in d.disponibilita.Concat(d.alpi.agende))
                a.Liberi = a.giorni.SelectMany(g => a.orari.Select(o => Dt(Abs(g) + " " + o))).Where(t => t > DateTime.Now).OrderBy(t => t).ToList();
            foreach (var p in d.appuntamenti)
            {
                p.emessa = Abs(p.emessa); p.prenotata = Abs(p.prenotata);
                foreach (var x in p.appuntamenti) { x.quando = Abs(x.quando); Ag(d, x.agenda)?.Liberi.Remove(Dt(x.quando)); }
            }
            foreach (var p in d.pagamenti) { p.accettata = Abs(p.accettata); p.pagatoIl = Abs(p.pagatoIl); }
            return new Ctx { s = s };
        }

        // "+N[ HH:mm]" / "-N[ HH:mm]" -> "dd/MM/yyyy[ HH:mm]" counted from today; anything else unchanged.
        static string Abs(string v)
        {
            if (string.IsNullOrEmpty(v) || (v[0] != '+' && v[0] != '-')) return v;
            var parts = v.Split(' ', 2);
            return D(DateTime.Today.AddDays(int.Parse(parts[0], CultureInfo.InvariantCulture))) + (parts.Length > 1 ? " " + parts[1] : "");
        }

        public static DateTime Dt(string v) => DateTime.ParseExact(v.Trim(), new[] { "dd/MM/yyyy HH:mm", "d/M/yyyy H:mm", "dd/MM/yyyy", "d/M/yyyy", "dd/MM/yy", "d/M/yy" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
        public static DateTime? Data(string v) => DateTime.TryParseExact(v?.Trim(), new[] { "dd/MM/yyyy", "d/M/yyyy", "dd/MM/yy", "d/M/yy", "dd/MM/yyyy HH:mm", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var t) ? t : null;
        public static string D(DateTime t) => t.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        public static string H(DateTime t) => t.ToString("HH:mm", CultureInfo.InvariantCulture);
        public static string Giorno(DateTime t) => Giorni[(int)t.DayOfWeek];
        public static string Euro(decimal v) => v.ToString("0.00", CultureInfo.InvariantCulture);
        public static decimal Num(string v) => decimal.TryParse(v, NumberStyles.Number, CultureInfo.InvariantCulture, out var x) ? x : 0;
        // What a booking charges: its visits' prices, nothing when the prescription is exempt.
        public static decimal DaPagare(Prenotazione p, IEnumerable<string> importi) => string.IsNullOrEmpty(p.codiceEsenzione) ? importi.Sum(Num) : 0;

        // Reading bodies: names as the app's models declare them, else in any case (Newtonsoft reads them so); a model
        // with both codiceFiscale and CodiceFiscale sends both, so the body is parsed case-sensitively.
        public static JsonNode Node(JsonNode n, string name) => n is JsonObject o
            ? (o.TryGetPropertyValue(name, out var v) && v != null ? v : o.FirstOrDefault(p => p.Value != null && p.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Value) : null;
        public static string Str(JsonNode n, string name) => Node(n, name) switch { null => null, JsonValue v => v.ToString(), var v => v.ToJsonString() };
        public static IEnumerable<JsonNode> Items(JsonNode n) => n as JsonArray ?? Enumerable.Empty<JsonNode>();

        // The calling account: the one of the user token (x-access-token, issued by Login; the dispatcher answers 401
        // without one, as the account routes do). The patient is the account holder or one of its family contacts,
        // named by the codice fiscale the request carries. Bookings in progress and moves are kept per token.
        public static string Caller(HttpRequest req) => req.Headers["x-access-token"].ToString();
        public static Account Chi(Ctx c, HttpRequest req) => c.s.Utente(Caller(req));
        public static Pratica Sess(Ctx c, HttpRequest req) => c.pratiche.GetValueOrDefault(Caller(req));
        public static JsonObject Persona(Account a, string cf) =>
            a == null || string.IsNullOrWhiteSpace(cf) ? null : new[] { a.utente }.Concat(a.contatti).FirstOrDefault(p => string.Equals(Str(p, "codiceFiscale"), cf.Trim(), StringComparison.OrdinalIgnoreCase));
        // Any account's holder or contact with that codice fiscale (names for pages and receipts).
        public static JsonObject Persona(Ctx c, string cf) => c.d.accounts.Select(a => Persona(a, cf)).FirstOrDefault(p => p != null);
        // Refusal when the patient is not the caller or one of the caller's contacts.
        public static IResult Estraneo(Ctx c, HttpRequest req, string cf) =>
            Persona(Chi(c, req), cf) == null ? Api.Refuse($"Il codice fiscale {cf} non è tra i contatti del suo account") : null;

        // The caller's pending booking, unless annullaPrenotazioneSospesa cancelled it meanwhile.
        public static Pratica Pending(Ctx c, HttpRequest req)
        {
            var x = Sess(c, req);
            return x?.imp != null && Chi(c, req).prenotazioneSospesa ? x : null;
        }
        public const string NessunaInCorso = "Nessuna prenotazione in corso: inserire di nuovo i codici dell'impegnativa";

        // Takes a prescription in charge for the caller: known NRE codes, of this patient, not booked yet.
        public static IResult PresaInCarico(Ctx c, HttpRequest req, string cf, string nome, string cognome, string email, string c1, string c2, out Pratica x)
        {
            x = null;
            if (Estraneo(c, req, cf) is IResult no) return no;
            c1 = c1?.Trim().ToUpperInvariant() ?? ""; c2 = c2?.Trim().ToUpperInvariant() ?? "";
            var imp = c.d.impegnative.FirstOrDefault(i => i.Nre.Equals(c1 + c2, StringComparison.OrdinalIgnoreCase));
            if (imp == null) return Api.Refuse("Impegnativa non trovata: verificare i due codici NRE (" + c1 + " " + c2 + ")");
            if (!string.Equals(imp.codiceFiscale, cf?.Trim(), StringComparison.OrdinalIgnoreCase))
                return Api.Refuse($"L'impegnativa {imp.Nre} non è intestata a {nome} {cognome}: selezionare il contatto indicato sulla ricetta");
            if (c.d.appuntamenti.Any(p => p.nre == imp.Nre))
                return Api.Refuse($"L'impegnativa {imp.Nre} risulta già prenotata: la trova tra gli appuntamenti");
            var p0 = Persona(Chi(c, req), imp.codiceFiscale);
            x = new Pratica { cf = imp.codiceFiscale, nome = nome ?? Str(p0, "nome"), cognome = cognome ?? Str(p0, "cognome"), email = email ?? Str(p0, "email"), struttura = Api.Struttura(req), imp = imp };
            c.pratiche[Caller(req)] = x;
            Chi(c, req).prenotazioneSospesa = true;
            return null;
        }

        public static Agenda Ag(Data d, string id) => id == null ? null : d.disponibilita.Concat(d.alpi.agende).FirstOrDefault(a => a.id == id);
        public static Agenda Ag(Ctx c, string id) => Ag(c.d, id);
        public static IEnumerable<Agenda> Agende(Ctx c, string struttura, string prestazione) => c.d.disponibilita.Where(a => a.struttura == struttura && a.prestazione == prestazione);

        // First free slot of the agendas: after a time (exclusive) or from a day (inclusive), never in the past.
        public static (Agenda a, DateTime t)? Primo(IEnumerable<Agenda> agende, DateTime? dopo = null, DateTime? dal = null) =>
            agende.SelectMany(a => a.Liberi.Where(t => t > DateTime.Now && (dopo == null || t > dopo) && (dal == null || t >= dal)).Take(1).Select(t => (a, t)))
                  .OrderBy(x => x.t).Cast<(Agenda, DateTime)?>().FirstOrDefault();

        // Next proposal for each slot on screen, among the agendas where() allows for the same service: after the slot,
        // or from the day dal (then a service with nothing from that day drops out). A service with no further slot keeps
        // its own; nothing further at all = empty answer, and the app keeps showing the old slots.
        public static List<(Agenda a, DateTime t)> Prossima(Ctx c, Pratica x, Func<Agenda, Agenda, bool> where, DateTime? dal)
        {
            var next = x.proposta.Select(p => Primo(c.d.disponibilita.Where(a => a.struttura == p.a.struttura && a.prestazione == p.a.prestazione && where(p.a, a)), dal == null ? p.t : null, dal)).ToList();
            if (next.All(n => n == null)) return new();
            x.proposta = x.proposta.Select((p, i) => next[i] ?? (dal == null ? p : null)).Where(p => p != null).Select(p => p.Value).ToList();
            return x.proposta;
        }

        // Books the slots on screen for the pending prescription: the appointment the list then shows, the payment due.
        public static IResult Conferma(Ctx c, HttpRequest req, Func<(Agenda a, DateTime t), bool> quali = null)
        {
            var x = Pending(c, req);
            if (x == null) return Api.Refuse(NessunaInCorso);
            var slot = x.proposta.Where(quali ?? (_ => true)).ToList();
            if (slot.Count == 0) return Api.Refuse("Nessuna disponibilità da confermare: cercare una data disponibile");
            if (slot.Any(p => !p.a.Liberi.Contains(p.t))) return Api.Refuse("La disponibilità proposta non è più libera: cercare la prossima disponibilità");
            var p = Prenota(c, x.struttura, x.cf, x.nome, x.cognome, x.email, x.imp, "S", slot);
            c.pratiche.Remove(Caller(req));
            Chi(c, req).prenotazioneSospesa = false;
            return Api.Ok($"Prenotazione {p.id} confermata per {x.nome} {x.cognome}: " + string.Join("; ", slot.Select(s => $"{s.a.desPrestazione} il {D(s.t)} alle {H(s.t)}")));
        }

        public static Prenotazione Prenota(Ctx c, string struttura, string cf, string nome, string cognome, string email, Impegnativa imp, string tipo, List<(Agenda a, DateTime t)> slot)
        {
            var p = new Prenotazione
            {
                id = c.Id("P"), struttura = struttura, codiceFiscale = cf, nome = nome, cognome = cognome, email = email, tipo = tipo, prenotata = D(DateTime.Today),
                nre = imp?.Nre, emessa = imp?.emessa, classePriorita = imp?.classePriorita, codiceEsenzione = imp?.codiceEsenzione,
                appuntamenti = slot.Select(s => new Appuntamento { id = c.Id("A"), agenda = s.a.id, quando = D(s.t) + " " + H(s.t) }).ToList(),
            };
            foreach (var s in slot) s.a.Liberi.Remove(s.t);
            c.d.appuntamenti.Add(p);
            decimal importo = DaPagare(p, slot.Select(s => s.a.importo));
            if (importo > 0)
            {
                string n = c.Id("");
                c.d.pagamenti.Add(new Pagamento { idAccettazione = "ACC" + n, idRichiestaSSOL = "SSOL" + n, tipoEntita = "PRENOTAZIONE", codiceFiscale = cf, struttura = struttura, prenotazione = p.id, nre = p.nre, accettata = p.prenotata, importo = Euro(importo) });
            }
            return p;
        }

        // A slot back among the free ones (if still to come).
        public static void Libera(Ctx c, Appuntamento x)
        {
            var a = Ag(c, x.agenda); var t = Dt(x.quando);
            if (a != null && t > DateTime.Now && !a.Liberi.Contains(t)) { a.Liberi.Add(t); a.Liberi.Sort(); }
        }

        public static DateTime Primo(Prenotazione p) => p.appuntamenti.Select(x => Dt(x.quando)).DefaultIfEmpty(DateTime.MaxValue).Min();
        // Cancel or move: only up to 48 hours before the first appointment.
        public static bool Modificabile(Prenotazione p) => Primo(p) > DateTime.Now.AddHours(48);
        public const string Entro48 = "Mancano meno di 48 ore all'appuntamento: per annullarlo o spostarlo rivolgersi al CUP della struttura";
    }

    public static class Appointments
    {
        public static void Map(RouteGroupBuilder api, State s)
        {
            // Body DatiUtenza: the contact whose appointments the app shows; answered in the facility family's model.
            Cup.On(api, s, "POST", "appuntamenti", 0, (c, req, b) =>
            {
                string cf = Cup.Str(b, "codiceFiscale");
                if (Cup.Estraneo(c, req, cf) is IResult no) return no;
                int flusso = s.Struttura(Api.Struttura(req)).flussoPrenotazione;
                var lista = c.d.appuntamenti.Where(p => p.struttura == Api.Struttura(req) && p.operatore == null && string.Equals(p.codiceFiscale, cf, StringComparison.OrdinalIgnoreCase))
                                            .OrderBy(Cup.Primo).ToList();
                return Api.Ok(lista.Select(p => Vista(c, p, flusso)).ToList());
            });

            // annulla: {data, codiceFiscale, codiceImpegnativa}; annullaImpegnativa: {assistito, nre, appuntamenti}.
            Cup.Handler annulla = (c, req, b) =>
            {
                string cf = Cup.Str(b, "codiceFiscale") ?? Cup.Str(Cup.Node(b, "assistito"), "codiceFiscale");
                string codice = Cup.Str(b, "codiceImpegnativa") ?? Cup.Str(b, "nre");
                if (Cup.Estraneo(c, req, cf) is IResult no) return no;
                var p = Trova(c, req, cf, codice);
                if (p == null) return Api.Refuse($"Prenotazione {codice} non trovata o già annullata");
                if (!Cup.Modificabile(p)) return Api.Refuse(Cup.Entro48);
                Annulla(c, p);
                return Api.Ok($"La prenotazione {(p.nre ?? p.id)} di {p.nome} {p.cognome} è stata annullata");
            };
            Cup.On(api, s, "POST", "annulla", 0, annulla);
            Cup.On(api, s, "POST", "annullaImpegnativa", 0, annulla);

            // ?codImpegnativa=&isContatto=&codiceFiscale=: the booking receipt as base64 PDF text.
            Cup.On(api, s, "GET", "cedolino", 0, (c, req, b) =>
            {
                if (Cup.Estraneo(c, req, req.Query["codiceFiscale"]) is IResult no) return no;
                var p = Trova(c, req, req.Query["codiceFiscale"], req.Query["codImpegnativa"]);
                if (p == null) return Api.Refuse($"Prenotazione {req.Query["codImpegnativa"]} non trovata");
                if (p.tipo == "L") return Api.Refuse("Il cedolino non è previsto per le visite in libera professione");
                return Api.Ok(Convert.ToBase64String(Payments.Pdf(new[] { "Cedolino di prenotazione", s.Struttura(p.struttura)?.descrizione, $"Prenotazione {p.id} del {p.prenotata}",
                    $"Assistito: {p.nome} {p.cognome} - {p.codiceFiscale}", "Impegnativa: " + p.nre }
                    .Concat(p.appuntamenti.Select(x => $"{Cup.Ag(c, x.agenda)?.desPrestazione}: {x.quando}, {Cup.Ag(c, x.agenda)?.desReparto}")).ToArray())));
            });

            // WebHospital move: first/next free slot for the same service, book the new one, then release the old one.
            Cup.On(api, s, "POST", "spostamentoPrimaDisp", 1, (c, req, b) =>
            {
                string codice = Cup.Str(b, "codiceAppuntamento");
                var p = c.d.appuntamenti.FirstOrDefault(p => p.struttura == Api.Struttura(req) && p.appuntamenti.Any(x => x.id == codice));
                if (p == null || Cup.Estraneo(c, req, p.codiceFiscale) != null) return Api.Refuse($"Appuntamento {codice} non trovato");
                if (!Cup.Modificabile(p)) return Api.Refuse(Cup.Entro48);
                var x = Nuova(c, req);
                x.mPren = p; x.mApp = p.appuntamenti.First(a => a.id == codice); x.mNew = null;
                return Spostamento(c, x, null, null);
            });
            Cup.Handler prossima = (c, req, b) =>
            {
                var x = Cup.Sess(c, req);
                if (x?.mApp == null) return Api.Refuse("Nessuno spostamento in corso");
                var dal = Cup.Data(req.Headers["dataRicerca"]);
                return Spostamento(c, x, dal == null ? Cup.Dt(Cup.Str(b, "data") + " " + Cup.Str(b, "ora")) : null, dal);
            };
            Cup.On(api, s, "POST", "spostamentoProssimaDisp", 1, prossima);
            Cup.On(api, s, "POST", "spostamentoRicercaData", 1, prossima);
            Cup.On(api, s, "POST", "spostamentoPrenota", 1, (c, req, b) =>
            {
                var x = Cup.Sess(c, req);
                if (x?.mApp == null || !x.mPren.appuntamenti.Contains(x.mApp)) return Api.Refuse("Nessuno spostamento in corso");
                var a = Cup.Ag(c, Cup.Str(b, "codPrestazione"));
                DateTime t = Cup.Dt(Cup.Str(b, "data") + " " + Cup.Str(b, "ora"));
                if (a == null || !a.Liberi.Contains(t)) return Api.Refuse("La disponibilità scelta non è più libera: cercare la prossima disponibilità");
                a.Liberi.Remove(t);
                x.mNew = new Appuntamento { id = c.Id("A"), agenda = a.id, quando = Cup.D(t) + " " + Cup.H(t), nota = x.mApp.nota };
                x.mPren.appuntamenti.Add(x.mNew);
                return Api.Ok(new { id = $"{x.mNew.id}_{t:ddMMyyyy}_{t:HHmm}_{a.reparto}_{a.struttura}_{c.n}", cf = x.mPren.codiceFiscale, cognome = x.mPren.cognome });
            });
            // {cf, cognome, stato}: releases the appointment that was moved (the app sends it after spostamentoPrenota).
            Cup.On(api, s, "POST", "spostamentoAnnulla", 1, (c, req, b) =>
            {
                var x = Cup.Sess(c, req);
                if (x?.mNew == null || !string.Equals(Cup.Str(b, "cf"), x.mPren.codiceFiscale, StringComparison.OrdinalIgnoreCase))
                    return Api.Refuse("Nessuno spostamento da completare per " + Cup.Str(b, "cf"));
                Cup.Libera(c, x.mApp);
                x.mPren.appuntamenti.Remove(x.mApp);
                x.mApp = x.mNew = null;
                return Api.Ok("Appuntamento precedente annullato");
            });

            // CyriDex move: {codiceFiscale, identificativoAmbulatorio, dataRicerca, identificativoAmbulatorioNew}; a
            // past or missing date = first search, empty = after the slot on screen, a future date = from that day.
            Cup.On(api, s, "POST", "primaDisponibilita", 4, (c, req, b) =>
            {
                string cf = Cup.Str(b, "codiceFiscale"), amb = Cup.Str(b, "identificativoAmbulatorio");
                if (Cup.Estraneo(c, req, cf) is IResult no) return no;
                var x = Cup.Sess(c, req);
                var p = c.d.appuntamenti.Where(p => p.struttura == Api.Struttura(req) && string.Equals(p.codiceFiscale, cf, StringComparison.OrdinalIgnoreCase) && p.tipo == "S"
                                                   && p.appuntamenti.Any(a => a.agenda == amb)).OrderBy(Cup.Primo).FirstOrDefault();
                if (p == null) return Api.Refuse("Appuntamento da spostare non trovato");
                if (!Cup.Modificabile(p)) return Api.Refuse(Cup.Entro48);
                var dal = Cup.Data(Cup.Str(b, "dataRicerca"));
                DateTime? dopo = null;
                if (x?.mPren == p && x.mProp != null && dal == null && Cup.Str(b, "dataRicerca") != null) dopo = x.mProp.Value.t;
                else if (dal != null && dal <= DateTime.Today) dal = null;
                if (x?.mPren != p) { x = Nuova(c, req); x.mPren = p; x.mApp = p.appuntamenti.First(a => a.agenda == amb); }
                var cur = Cup.Ag(c, x.mApp.agenda);
                var slot = Cup.Primo(c.d.disponibilita.Where(a => a.struttura == p.struttura && a.prestazione == cur.prestazione), dopo, dal);
                if (slot == null) return Api.Ok(new List<object>());
                x.mProp = slot;
                return Api.Ok(new List<object> { BookingCyriDex.Proposta(slot.Value.a, slot.Value.t) });
            });
            // {codiceFiscale, identificativoAmbulatorio, identificativoAmbulatorioNew, codRichiesta}: the slot on screen.
            Cup.On(api, s, "POST", "confermaspostamento", 4, (c, req, b) =>
            {
                var x = Cup.Sess(c, req);
                if (x?.mProp == null || !string.Equals(Cup.Str(b, "codiceFiscale"), x.mPren.codiceFiscale, StringComparison.OrdinalIgnoreCase))
                    return Api.Refuse("Nessuno spostamento in corso per " + Cup.Str(b, "codiceFiscale"));
                var (a, t) = x.mProp.Value;
                if (!a.Liberi.Contains(t)) return Api.Refuse("La disponibilità scelta non è più libera: cercare la prossima disponibilità");
                a.Liberi.Remove(t);
                Cup.Libera(c, x.mApp);
                x.mApp.agenda = a.id; x.mApp.quando = Cup.D(t) + " " + Cup.H(t);
                c.pratiche.Remove(Cup.Caller(req));
                return Api.Ok($"Appuntamento spostato: {a.desPrestazione} il {Cup.D(t)} alle {Cup.H(t)}, {a.desReparto}");
            });

            // {idAccettazione, codiceFiscale, email}: a booking made at the CUP desk (by an operator) passes to the app
            // for this contact; it then shows among the appointments.
            Cup.On(api, s, "POST", "cambioOperatoreImpegnativa", 0, (c, req, b) =>
            {
                string codice = Cup.Str(b, "idAccettazione")?.Trim(), cf = Cup.Str(b, "codiceFiscale");
                if (Cup.Estraneo(c, req, cf) is IResult no) return no;
                var p = Trova(c, req, cf, codice, true);
                if (p == null) return Api.Refuse($"Nessuna prenotazione con codice {codice} per il codice fiscale {cf}");
                if (p.operatore == null) return Api.Refuse($"La prenotazione {codice} è già gestita dall'app");
                p.operatore = null; p.email = Cup.Str(b, "email") ?? p.email;
                return Api.Ok($"La prenotazione {codice} è ora visibile tra gli appuntamenti di {p.nome} {p.cognome}");
            });
        }

        static Pratica Nuova(Ctx c, HttpRequest req) { var x = new Pratica(); c.pratiche[Cup.Caller(req)] = x; return x; }

        // A booking of the facility in the header, by patient and code (its NRE, its id or, with desk, an operator's booking).
        static Prenotazione Trova(Ctx c, HttpRequest req, string cf, string codice, bool desk = false) =>
            c.d.appuntamenti.FirstOrDefault(p => p.struttura == Api.Struttura(req) && (desk || p.operatore == null) && string.Equals(p.codiceFiscale, cf, StringComparison.OrdinalIgnoreCase)
                                              && !string.IsNullOrEmpty(codice) && (p.id == codice || p.nre == codice || p.PrefissoAgendaRiferimento + p.CodiceUnivoco == codice));

        public static void Annulla(Ctx c, Prenotazione p)
        {
            foreach (var x in p.appuntamenti) Cup.Libera(c, x);
            c.d.appuntamenti.Remove(p);
            c.d.pagamenti.RemoveAll(x => x.prenotazione == p.id && !x.pagato);
        }

        // WebHospital offers a move, the other families do not (their detail pages have none).
        static IResult Spostamento(Ctx c, Pratica x, DateTime? dopo, DateTime? dal)
        {
            var cur = Cup.Ag(c, x.mApp.agenda);
            var slot = Cup.Primo(c.d.disponibilita.Where(a => a.struttura == x.mPren.struttura && a.prestazione == cur.prestazione), dopo, dal);
            if (slot != null) x.mProp = slot;
            return Api.Ok(new { esamiDisponibili = slot == null ? new List<object>() : new List<object> { BookingWebHospital.Proposta(slot.Value.a, slot.Value.t) }, esamiNonDisponibili = new List<object>() });
        }

        // A booking in the model of the facility's family (WebHospital 1, ASL 2, PridaNex 3, CyriDex 4).
        public static object Vista(Ctx c, Prenotazione p, int flusso)
        {
            var items = p.appuntamenti.OrderBy(x => Cup.Dt(x.quando)).Select(x => (x, a: Cup.Ag(c, x.agenda), t: Cup.Dt(x.quando))).ToList();
            bool mod = Cup.Modificabile(p), ssn = p.tipo == "S";
            string importo = Cup.Euro(Cup.DaPagare(p, items.Select(i => i.a?.importo))), primo = Cup.D(Cup.Primo(p)), ann = mod ? "" : Cup.Entro48;
            var pag = c.d.pagamenti.FirstOrDefault(x => x.prenotazione == p.id);
            switch (flusso)
            {
                case 2:
                    return new
                    {
                        p.nre, dataDiPrenotazione = p.prenotata, dataEmissioneRicetta = p.emessa, p.classePriorita, idTransazione = p.id, importo, stampaRicevuta = ssn,
                        messaggioAnnullamento = ann, messaggioSpostamento = "Lo spostamento non è disponibile: annullare e prenotare di nuovo", abilitaAnnullamento = mod, abilitaSpostamento = false,
                        appuntamenti = items.Select(i => new { codAppuntamento = i.x.id, i.a.desPrestazione, codPrestazione = i.a.prestazione, i.x.nota, booleanNota = !string.IsNullOrEmpty(i.x.nota), dataAppuntamento = Cup.D(i.t), oraAppuntamento = Cup.H(i.t), ambulatorio = Ambulatorio(i.a) }),
                        data = primo, codice_impegnativa = p.nre ?? p.id,
                    };
                case 3:
                    return new
                    {
                        p.nre, dataPrenotazione = p.prenotata, dataEmissioneRicetta = p.emessa, codiceFiscale = p.codiceFiscale, p.classePriorita, importo, prezzo = importo, idTransazione = p.id, stampaRicevuta = ssn,
                        messaggioAnnullamento = ann, messaggioSpostamento = "Lo spostamento non è disponibile: annullare e prenotare di nuovo", abilitaSpostamento = false, abilitaAnnullamento = mod,
                        pagato = pag?.pagato ?? false, dataPagamento = pag?.pagatoIl, idAccettazione = pag?.idAccettazione, pag?.tipoEntita, pag?.idRichiestaSSOL,
                        appuntamenti = items.Select(i => ItemPridaNex(p, i.x, i.a, i.t, pag)), data = primo, codice_impegnativa = p.nre ?? p.id,
                    };
                case 4:
                    return new
                    {
                        p.nre, dataDiPrenotazione = p.prenotata, dataEmissioneRicetta = p.emessa, p.classePriorita, idTransazione = p.id, dataAccettazione = pag?.accettata, tipoPrenotazione = p.tipo, stampaRicevuta = ssn,
                        messaggioAnnullamento = ann, messaggioSpostamento = ann, abilitaAnnullamento = mod, abilitaSpostamento = mod, convenzione = "SSN", importo,
                        appuntamenti = items.Select(i => new
                        {
                            codAppuntamento = i.x.id, idPrestazione = i.a.id, idPrestazioneAnagrafica = i.a.id, i.a.desPrestazione, codPrestazione = i.a.prestazione, i.x.nota, booleanNota = !string.IsNullOrEmpty(i.x.nota),
                            dataAppuntamento = Cup.D(i.t), oraAppuntamento = Cup.H(i.t), costo = i.a.importo, ambulatorio = Ambulatorio(i.a),
                        }),
                        data = primo, codice_impegnativa = p.nre ?? p.id, id_ambulatorio = items.FirstOrDefault().a?.id, data_prenotazione = p.prenotata,
                    };
                default:
                    return new
                    {
                        medico = items.FirstOrDefault().a?.medico ?? "", messaggioAnnullamento = ann, messaggioSpostamento = ann, p.nre, importo, p.classePriorita, dataEmissioneRicetta = p.emessa,
                        tipoPrenotazione = p.tipo, dataDiPrenotazione = p.prenotata, dataAccettazione = pag?.accettata, idTransazione = p.id, codiceAssistito = p.codiceFiscale, nomeAssistito = p.nome, cognomeAssistito = p.cognome,
                        abilitaAnnullamento = mod, abilitaSpostamento = mod && ssn, cedolino = ssn, enable = true, stato = "Prenotato", progCedolino = p.id, annoPrenotazione = Cup.Dt(p.prenotata).Year.ToString(),
                        appuntamenti = items.Select(i => ItemWebHospital(p, i.x, i.a, i.t)), data = primo, codice_impegnativa = p.nre ?? p.id, p.PrefissoAgendaRiferimento, p.CodiceUnivoco,
                    };
            }
        }

        public static object ItemWebHospital(Prenotazione p, Appuntamento x, Agenda a, DateTime t) => new
        {
            a.desPrestazione, codNazionale = a.prestazione, codPrestazione = a.id, codRegionale = "R" + a.prestazione, reparto = BookingWebHospital.Reparto(a), x.nota, booleanNota = !string.IsNullOrEmpty(x.nota),
            idPrenotazione = p.id, progPrenotazione = x.id, dataAppuntamento = Cup.D(t), oraAppuntamento = Cup.H(t), codiceAppuntamento = x.id, codiceDisponibilita = $"{a.id}_{t:yyyyMMddHHmm}",
            codiceAgenda = a.id, codiceFascia = Fascia(t), tipoPrenotazione = p.tipo,
        };
        static string Fascia(DateTime t) => t.Hour < 14 ? "MATTINA" : "POMERIGGIO";

        public static object ItemPridaNex(Prenotazione p, Appuntamento x, Agenda a, DateTime t, Pagamento pag) => new
        {
            x.nota, booleanNota = !string.IsNullOrEmpty(x.nota), idStruttura = a.sede, desStruttura = a.desSede, idAccettazione = pag?.idAccettazione, p.nre, dataPrenotazione = p.prenotata, codiceFiscale = p.codiceFiscale,
            ticket = a.importo, dataPrescrizione = p.emessa, sub = a.reparto, desSubAmbulatorio = a.desReparto, desAmbulatorio = a.desUnitaOp, tipoPrestazione = p.tipo, codPrestazione = a.prestazione,
            codPrestazioneAz = a.id, a.desPrestazione, dataAppuntamento = Cup.D(t), oraAppuntamento = Cup.H(t), p.classePriorita, dataPagamento = pag?.pagatoIl,
            ambulatorio = new { descrizione = a.desReparto, nomeStruttura = a.desSede, nomeMedico = a.medico, desStruttura = a.desSede },
        };

        public static object Ambulatorio(Agenda a) => new { unitaOperativa = a.desUnitaOp, codAmbulatorio = a.reparto, descrizione = a.desReparto, nomeStruttura = a.desSede, ubicazioneStruttura = a.ubicazione, nomeMedico = a.medico };
    }
}
