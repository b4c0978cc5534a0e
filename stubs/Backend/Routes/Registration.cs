// Stand-in for the CUP backend: sign-up and recovery — Sistema TS check (verificaTS), lookups (provinces, towns, nations,
// civil states), the codice fiscale service (converticodicefiscale), the three registration steps, username recovery and
// password recovery by PIN. E-mails are printed on the console. Also the field checks the contact routes share.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using static Backend.Routes.Login;

namespace Backend.Routes
{
    public static class Registration
    {
        const string Mesi = "ABCDEHLMPRST", Omocodici = "LMNPQRSTUV";
        static readonly int[] Dispari = { 1, 0, 5, 7, 9, 13, 15, 17, 19, 21, 2, 4, 18, 20, 11, 3, 6, 8, 12, 14, 16, 10, 22, 25, 24, 23 };
        static readonly Regex Cf = new(@"^[A-Z]{6}[0-9LMNPQRSTUV]{2}[ABCDEHLMPRST][0-9LMNPQRSTUV]{2}[A-Z][0-9LMNPQRSTUV]{3}[A-Z]$"), Mail = new(@"^[^@\s]+@[^@\s]+\.[A-Za-z]{2,}$");
        public static readonly string[] CampiAnagrafici = { "codiceFiscale", "codiceTS", "scadenzaTS", "nome", "cognome", "dataNascita", "sesso", "luogoDiNascita", "istatLuogoDiNascita", "provinciaNascita" };
        public static readonly string[] CampiContatto = { "cittadinanza", "istatCittadinanza", "provinciaResidenza", "codIstatProvinciaResidenza", "comuneResidenza", "codIstatComuneResidenza",
            "capResidenza", "provinciaResidenzaSigla", "indirizzoResidenza", "statoCivile", "codStatoCivile", "numeroCellulare", "numeroFisso", "email" };

        public static void Map(RouteGroupBuilder api, State s)
        {
            api.MapGet(Api.Key("verificaTS"), () => Api.Ok(s.Data.servizioTS));
            api.MapGet(Api.Key("ListaProvince"), () => Api.Ok(s.Data.province));
            api.MapGet(Api.Key("ListaStatoCivile"), () => Api.Ok(s.Data.statiCivili));
            api.MapGet(Api.Key("listaNazioni"), () => Api.Ok(s.Data.nazioni.Select(n => new { n.descrizione, n.istat })));
            // Body {codIstat} of the province.
            api.MapPost(Api.Key("ListaComuni"), async (HttpRequest req) => Str(await Body(req), "codIstat") is { Length: > 0 } p
                ? Api.Ok(s.Data.comuni.Where(c => c.codice.StartsWith(p)).OrderBy(c => c.nome).Select(c => new { c.nome, c.codice, c.cap, c.provinciaSigla }))
                : Api.Refuse("Provincia non indicata"));

            // Body DatiUtenza, query scenario=0 (registration) or 1 (new contact).
            api.MapPost(Api.Key("converticodicefiscale"), async (HttpRequest req) =>
            {
                var o = await Body(req);
                lock (s.Lock)
                {
                    // Errors of fields the conversion filled no longer hold.
                    Converti(s, o, req.Query["scenario"] == "0");
                    foreach (var k in new[] { "nome", "cognome", "scadenzaTS", "dataNascita", "sesso", "luogoDiNascita" })
                        if (!string.IsNullOrWhiteSpace(Str(o, k))) Pulisci(o, char.ToUpperInvariant(k[0]) + k[1..]);
                    return Api.Ok(o);
                }
            });

            // Steps: 1 account, 2 personal data, 3 residence and contacts (then the account is created). Body and answer DatiUtenza.
            api.MapPost(Api.Key("registrazioneStep1"), async (HttpRequest req) =>
            {
                var o = await Body(req);
                lock (s.Lock) { o["controlloStep1"] = DatiAccount(s, o).Count == 0; return Api.Ok(o); }
            });
            api.MapPost(Api.Key("registrazioneStep2"), async (HttpRequest req) =>
            {
                var o = await Body(req);
                lock (s.Lock) { o["controlloStep2"] = DatiPersonali(s, o, null).Count == 0; return Api.Ok(o); }
            });
            api.MapPost(Api.Key("Registrazione"), async (HttpRequest req) =>
            {
                var o = await Body(req);
                lock (s.Lock)
                {
                    var prima = DatiAccount(s, o).Concat(DatiPersonali(s, o, null)).ToList();
                    if (prima.Count > 0) return Api.Refuse("Controlla i dati dei passi precedenti: " + string.Join("; ", prima), o);
                    var e = DatiContatto(s, o, true);
                    Pulisci(o, "StrutturaPreferita", "TerminiServizio");
                    var st = s.Struttura(Str(o, "strutturaPreferita"));
                    if (st == null || !st.servizioAttivo) Err(o, e, "StrutturaPreferita", "Scegli una struttura attiva");
                    if (!Vero(o, "terminiServizio")) Err(o, e, "TerminiServizio", "Per registrarti devi accettare i termini del servizio");
                    o["controlloStep3"] = e.Count == 0;
                    if (e.Count > 0) return Api.Ok(o);
                    var u = Anagrafica(o);
                    u["idAnagrafica"] = NuovoId(s);
                    u["medico"] = false;
                    string user = Str(o, "username").Trim();
                    s.Data.accounts.Add(new Account { username = user, passwordHash = Account.Sha512(Str(o, "password")), utente = u, terminiAccettati = true });
                    Email(Str(o, "email"), "Benvenuto in AlleLin", $"la registrazione di {user} è completa.");
                    o["messaggioSuccessoRegistrazione"] = $"Registrazione completata: ora puoi accedere come {user}";
                    return Api.Ok(o);
                }
            });

            // Body DatiRecupero {email}; recuperoUsername is the same service under its other key.
            Func<HttpRequest, Task<IResult>> username = async req =>
            {
                string m = Str(await Body(req), "email");
                lock (s.Lock)
                {
                    if (PerEmail(s, m) is not { } a) return Api.Refuse("Nessun account è associato a " + m);
                    Email(Str(a.utente, "email"), "Il tuo username AlleLin", "il tuo username è " + a.username);
                    return Api.Ok("Ti abbiamo inviato un'email con il tuo username");
                }
            };
            api.MapPost(Api.Key("recoveryUsernameUrl"), username);
            api.MapPost(Api.Key("recuperoUsername"), username);

            // Password recovery: {email} → PIN by e-mail; {email,pinCode} → PIN checked; {email,nuovaPassword: SHA-512} → set.
            api.MapPost(Api.Key("recuperoPswOblio"), async (HttpRequest req) =>
            {
                string m = Str(await Body(req), "email");
                lock (s.Lock)
                {
                    if (PerEmail(s, m) is not { } a) return Api.Refuse("Nessun account è associato a " + m);
                    (a.pin, a.pinScadenza, a.pinVerificato) = (Random.Shared.Next(100000, 1000000).ToString(), DateTime.UtcNow.AddMinutes(30), false);
                    Email(Str(a.utente, "email"), "Recupero password AlleLin", $"il PIN per scegliere una nuova password è {a.pin} (vale 30 minuti)");
                    return Api.Ok("Ti abbiamo inviato un'email con il PIN per scegliere una nuova password");
                }
            });
            api.MapPost(Api.Key("verificaPINPass"), async (HttpRequest req) =>
            {
                var b = await Body(req);
                lock (s.Lock)
                {
                    var a = PerEmail(s, Str(b, "email"));
                    if (a?.pin == null || a.pinScadenza < DateTime.UtcNow || a.pin != Str(b, "pinCode")?.Trim()) return Api.Refuse("PIN non valido o scaduto");
                    a.pinVerificato = true;
                    return Api.Ok("PIN verificato: scegli la nuova password");
                }
            });
            api.MapPost(Api.Key("ModificaPasswordOblio"), async (HttpRequest req) =>
            {
                var b = await Body(req);
                lock (s.Lock)
                {
                    var a = PerEmail(s, Str(b, "email"));
                    if (a == null || !a.pinVerificato || a.pinScadenza < DateTime.UtcNow) return Api.Refuse("Verifica prima il PIN che ti abbiamo inviato per email");
                    if (!IsSha512(Str(b, "nuovaPassword"))) return Api.Refuse("Nuova password non valida");
                    (a.passwordHash, a.password, a.pin, a.pinVerificato) = (Str(b, "nuovaPassword").ToLowerInvariant(), null, null, false);
                    return Api.Ok("Password modificata: accedi con la nuova password");
                }
            });
        }

        public static bool IsSha512(string h) => h != null && Regex.IsMatch(h, "^[0-9a-fA-F]{128}$");
        public static void Email(string a, string oggetto, string testo) => Console.WriteLine($"[backend] e-mail a {a} — {oggetto}: {testo}");
        static Account PerEmail(State s, string m) => s.Data.accounts.Find(a => Eq(Str(a.utente, "email"), m));

        // Sets o.error<campo> and its message, and collects the message.
        public static void Err(JsonObject o, List<string> e, string campo, string msg) { o["error" + campo] = true; o["error" + campo + "Message"] = msg; e.Add(msg); }
        public static void Pulisci(JsonObject o, params string[] campi) { foreach (var c in campi) { o["error" + c] = false; o["error" + c + "Message"] = null; } }
        static bool Ha(JsonObject o, string campo) => Vero(o, "error" + campo);

        static List<string> DatiAccount(State s, JsonObject o)
        {
            var e = new List<string>();
            Pulisci(o, "Username", "Password", "Email");
            string u = Str(o, "username")?.Trim() ?? "", p = Str(o, "password") ?? "", m = Str(o, "email")?.Trim() ?? "";
            if (!Regex.IsMatch(u, @"^[A-Za-z0-9._-]{4,30}$")) Err(o, e, "Username", "Lo username deve avere da 4 a 30 caratteri tra lettere, cifre, punto, trattino e trattino basso");
            else if (s.Data.accounts.Any(a => Eq(a.username, u))) Err(o, e, "Username", "Username già in uso");
            if (p.Length < 8 || !p.Any(char.IsUpper) || !p.Any(char.IsLower) || !p.Any(char.IsDigit)) Err(o, e, "Password", "La password deve avere almeno 8 caratteri, con maiuscole, minuscole e cifre");
            if (!Mail.IsMatch(m)) Err(o, e, "Email", "Indirizzo email non valido");
            else if (PerEmail(s, m) != null) Err(o, e, "Email", "Questa email è già associata a un account");
            return e;
        }

        // Personal data (registration step 2, new contact step 1), checked against the codice fiscale. titolare: the account
        // adding a contact, null when registering.
        public static List<string> DatiPersonali(State s, JsonObject o, Account titolare)
        {
            var e = new List<string>();
            Pulisci(o, "CodiceFiscale", "CodiceTS", "ScadenzaTS", "Nome", "Cognome", "DataNascita", "Sesso", "LuogoDiNascita");
            string cf = (Str(o, "codiceFiscale") ?? "").Trim().ToUpperInvariant(), nome = Str(o, "nome"), cognome = Str(o, "cognome");
            o["codiceFiscale"] = cf;
            if (Lettere(nome) == "") Err(o, e, "Nome", "Inserisci il nome");
            if (Lettere(cognome) == "") Err(o, e, "Cognome", "Inserisci il cognome");
            var nato = Data(Str(o, "dataNascita"));
            if (nato == null || nato > DateTime.Today) Err(o, e, "DataNascita", "Data di nascita non valida");
            else o["dataNascita"] = nato.Value.ToString("yyyy-MM-dd");
            char sesso = char.ToUpperInvariant((Str(o, "sesso") ?? "").Trim().FirstOrDefault());
            if (sesso != 'M' && sesso != 'F') Err(o, e, "Sesso", "Indica il sesso (M o F)");
            var luogo = Luogo(s, Str(o, "istatLuogoDiNascita"), Str(o, "luogoDiNascita"));
            if (luogo == null) Err(o, e, "LuogoDiNascita", "Luogo di nascita sconosciuto");
            else Imposta(o, luogo);
            if (!Regex.IsMatch(Str(o, "codiceTS") ?? "", @"^\d{5}$")) Err(o, e, "CodiceTS", "Il codice della tessera sanitaria è di 5 cifre");
            var scade = Data(Str(o, "scadenzaTS"));
            if (scade == null) Err(o, e, "ScadenzaTS", "Inserisci la scadenza della tessera sanitaria");
            else if (scade < DateTime.Today) Err(o, e, "ScadenzaTS", "La tessera sanitaria è scaduta");
            else o["scadenzaTS"] = scade.Value.ToString("yyyy-MM-dd");
            if (!Valido(cf)) { Err(o, e, "CodiceFiscale", "Codice fiscale non valido"); return e; }
            string n = Normale(cf);
            var (natoCf, sessoCf) = Nascita(n);
            if (!Ha(o, "Cognome") && n[..3] != Cognome3(cognome)) Err(o, e, "Cognome", "Il cognome non corrisponde al codice fiscale");
            if (!Ha(o, "Nome") && n[3..6] != Nome3(nome)) Err(o, e, "Nome", "Il nome non corrisponde al codice fiscale");
            if (!Ha(o, "DataNascita") && natoCf != nato) Err(o, e, "DataNascita", "La data di nascita non corrisponde al codice fiscale");
            if (!Ha(o, "Sesso") && sessoCf != sesso) Err(o, e, "Sesso", "Il sesso non corrisponde al codice fiscale");
            if (luogo != null && n[11..15] != luogo.catastale) Err(o, e, "LuogoDiNascita", "Il luogo di nascita non corrisponde al codice fiscale");
            if (Conosciuto(s, cf) is { } p && Str(p, "codiceTS") is { Length: > 0 } ts && ts != Str(o, "codiceTS"))
                Err(o, e, "CodiceTS", "Il codice della tessera sanitaria non corrisponde a quello del Sistema TS");
            if (titolare == null && s.Data.accounts.Any(a => Eq(Str(a.utente, "codiceFiscale"), cf))) Err(o, e, "CodiceFiscale", "Esiste già un account con questo codice fiscale");
            if (titolare != null && Eq(Str(titolare.utente, "codiceFiscale"), cf)) Err(o, e, "CodiceFiscale", "È il tuo codice fiscale: non puoi aggiungerti ai contatti");
            else if (titolare?.contatti.Find(c => Eq(Str(c, "codiceFiscale"), cf)) is { } c && Str(c, "comuneResidenza") != null)
                Err(o, e, "CodiceFiscale", "Questo contatto è già nella tua rubrica");
            return e;
        }

        // Residence and contacts (registration step 3, new contact step 2, modAssistito); fills the codes from the lookups.
        public static List<string> DatiContatto(State s, JsonObject o, bool emailObbligatoria)
        {
            var e = new List<string>();
            Pulisci(o, "NazioneCittadinanza", "ProvinciaResidenza", "ComuneResidenza", "IndirizzoResidenza", "StatoCivile", "NumeroCellulare", "NumeroFisso", "Email");
            var naz = s.Data.nazioni.Find(x => Eq(x.descrizione, Str(o, "cittadinanza"))) ?? s.Data.nazioni.Find(x => x.istat == Str(o, "istatCittadinanza"));
            if (naz == null) Err(o, e, "NazioneCittadinanza", "Scegli la cittadinanza");
            else (o["cittadinanza"], o["istatCittadinanza"]) = (naz.descrizione, naz.istat);
            var com = s.Data.comuni.Find(x => Eq(x.nome, Str(o, "comuneResidenza"))) ?? s.Data.comuni.Find(x => x.codice == Str(o, "codIstatComuneResidenza"));
            var pro = s.Data.province.Find(x => Eq(x.provincia, Str(o, "provinciaResidenza"))) ?? s.Data.province.Find(x => x.codIstat == Str(o, "codIstatProvinciaResidenza"));
            if (com == null) Err(o, e, "ComuneResidenza", "Scegli il comune di residenza");
            else if (pro != null && !com.codice.StartsWith(pro.codIstat)) Err(o, e, "ComuneResidenza", "Il comune scelto non è nella provincia indicata");
            else
            {
                pro = s.Data.province.Find(x => com.codice.StartsWith(x.codIstat));
                (o["comuneResidenza"], o["codIstatComuneResidenza"], o["capResidenza"], o["provinciaResidenzaSigla"]) = (com.nome, com.codice, com.cap, com.provinciaSigla);
                (o["provinciaResidenza"], o["codIstatProvinciaResidenza"]) = (pro?.provincia, pro?.codIstat);
            }
            if ((Str(o, "indirizzoResidenza")?.Trim().Length ?? 0) < 3) Err(o, e, "IndirizzoResidenza", "Inserisci l'indirizzo di residenza");
            var sc = s.Data.statiCivili.Find(x => Eq(x.descrizione, Str(o, "statoCivile"))) ?? s.Data.statiCivili.Find(x => x.id == Str(o, "codStatoCivile"));
            if (sc == null) Err(o, e, "StatoCivile", "Scegli lo stato civile");
            else (o["statoCivile"], o["codStatoCivile"]) = (sc.descrizione, sc.id);
            string cell = Tel(Str(o, "numeroCellulare")), fisso = Tel(Str(o, "numeroFisso")), m = Valore(Str(o, "email"));
            (o["numeroCellulare"], o["numeroFisso"], o["email"]) = (cell, fisso, m);
            if (cell == "" && fisso == "") Err(o, e, "NumeroCellulare", "Inserisci almeno un numero di telefono");
            else if (cell != "" && !Regex.IsMatch(cell, @"^(\+39)?3\d{8,9}$")) Err(o, e, "NumeroCellulare", "Numero di cellulare non valido");
            if (fisso != "" && !Regex.IsMatch(fisso, @"^(\+39)?0\d{5,10}$")) Err(o, e, "NumeroFisso", "Numero di telefono fisso non valido");
            if (m != "" ? !Mail.IsMatch(m) : emailObbligatoria) Err(o, e, "Email", "Indirizzo email non valido");
            return e;
        }

        // Blank for the app's "Non disponibile" placeholder, else trimmed; phone numbers without spaces, dots or dashes.
        static string Valore(string v) => v == null || v.StartsWith("Non dispon") ? "" : v.Trim();
        static string Tel(string v) => Regex.Replace(Valore(v), @"[\s./-]", "");

        // A codice fiscale sent: checked and decoded (birth date, sex, birthplace); the Sistema TS data when it knows the
        // person. None sent: computed from cognome, nome, dataNascita, sesso and the birthplace.
        static JsonObject Converti(State s, JsonObject o, bool registrazione)
        {
            var e = new List<string>();
            Pulisci(o, "CodiceFiscale", "CodiceTS");
            o["assistitoPresente"] = false;
            string cf = (Str(o, "codiceFiscale") ?? "").Trim().ToUpperInvariant();
            if (cf == "")
            {
                var nato = Data(Str(o, "dataNascita"));
                char sesso = char.ToUpperInvariant((Str(o, "sesso") ?? "").Trim().FirstOrDefault());
                var l = Luogo(s, Str(o, "istatLuogoDiNascita"), Str(o, "luogoDiNascita"));
                if (Lettere(Str(o, "nome")) == "" || Lettere(Str(o, "cognome")) == "" || nato == null || (sesso != 'M' && sesso != 'F') || l == null)
                    Err(o, e, "CodiceFiscale", "Per calcolare il codice fiscale servono nome, cognome, data e luogo di nascita e sesso");
                else o["codiceFiscale"] = Calcola(Str(o, "cognome"), Str(o, "nome"), nato.Value, sesso, l.catastale);
                return o;
            }
            o["codiceFiscale"] = cf;
            if (!Valido(cf) || Nascita(Normale(cf)).nato == null) { Err(o, e, "CodiceFiscale", "Codice fiscale non valido"); return o; }
            var (d, sx) = Nascita(Normale(cf));
            (o["dataNascita"], o["sesso"]) = (d.Value.ToString("yyyy-MM-dd"), sx.ToString());
            if (Luogo(s, null, null, Normale(cf)[11..15]) is { } luogo) Imposta(o, luogo);
            if (!Regex.IsMatch(Str(o, "codiceTS") ?? "", @"^\d{5}$")) Err(o, e, "CodiceTS", "Il codice della tessera sanitaria è di 5 cifre");
            else if (registrazione && s.Data.accounts.Any(a => Eq(Str(a.utente, "codiceFiscale"), cf))) Err(o, e, "CodiceFiscale", "Esiste già un account con questo codice fiscale");
            else if (Conosciuto(s, cf) is { } p)
            {
                if (Str(p, "codiceTS") is { Length: > 0 } ts && ts != Str(o, "codiceTS")) Err(o, e, "CodiceTS", "Il codice della tessera sanitaria non corrisponde a quello del Sistema TS");
                else
                {
                    foreach (var k in new[] { "nome", "cognome", "scadenzaTS" }) if (Str(p, k) != null) o[k] = Str(p, k);
                    o["assistitoPresente"] = true;
                    o["messaggioAssistitoPresente"] = $"Il Sistema TS conosce {Str(p, "nome")} {Str(p, "cognome")}: vuoi usare i suoi dati per compilare il modulo?";
                }
            }
            return o;
        }

        record Posto(string nome, string istat, string sigla, string catastale);

        // Birthplace by ISTAT code, name or cadastral code: an Italian town, or a foreign nation (province "EE").
        static Posto Luogo(State s, string istat, string nome, string catastale = null)
        {
            var c = s.Data.comuni.Find(x => x.catastale == catastale || x.codice == istat) ?? s.Data.comuni.Find(x => Eq(x.nome, nome));
            if (c != null) return new Posto(c.nome, c.codice, c.provinciaSigla, c.catastale);
            var n = s.Data.nazioni.Find(x => x.catastale != "" && (x.catastale == catastale || x.istat == istat || Eq(x.descrizione, nome)));
            return n == null ? null : new Posto(n.descrizione, n.istat, "EE", n.catastale);
        }

        static void Imposta(JsonObject o, Posto l) => (o["luogoDiNascita"], o["istatLuogoDiNascita"], o["provinciaNascita"]) = (l.nome, l.istat, l.sigla);

        static JsonObject Conosciuto(State s, string cf) =>
            s.Data.accounts.SelectMany(a => a.contatti.Prepend(a.utente)).Concat(s.Data.assistiti).FirstOrDefault(p => Eq(Str(p, "codiceFiscale"), cf));

        // The person's record as stored: what the app sent, less credentials, flags and messages.
        public static JsonObject Anagrafica(JsonObject o)
        {
            var u = new JsonObject();
            foreach (var (k, v) in o)
                if (k.ToLowerInvariant() is var l && !l.StartsWith("error") && !l.StartsWith("controllo") && !l.StartsWith("messaggio")
                    && l is not ("username" or "password" or "assistitopresente" or "terminiservizio" or "contattoprincipale" or "idanagrafica" or "tipoutenza"))
                    u[k] = v?.DeepClone();
            return u;
        }

        public static string NuovoId(State s) => (s.Data.accounts.SelectMany(a => a.contatti.Prepend(a.utente))
            .Select(p => long.TryParse(Str(p, "idAnagrafica"), out var n) ? n : 0).DefaultIfEmpty(100000).Max() + 1).ToString();

        static DateTime? Data(string v) => v != null && v.Trim().Length >= 10 && DateTime.TryParseExact(v.Trim()[..10], new[] { "yyyy-MM-dd", "dd/MM/yyyy", "dd-MM-yyyy", "yyyy/MM/dd" },
            CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;

        // Codice fiscale: letters of a name, the 3-letter codes, the check character, omocodia undone, the birth date and sex.
        static string Lettere(string v) => new((v ?? "").Normalize(NormalizationForm.FormD).ToUpperInvariant().Where(c => c >= 'A' && c <= 'Z').ToArray());
        static string Cons(string v) => new(Lettere(v).Where(c => !"AEIOU".Contains(c)).ToArray());
        static string Voc(string v) => new(Lettere(v).Where(c => "AEIOU".Contains(c)).ToArray());
        static string Cognome3(string v) => (Cons(v) + Voc(v) + "XXX")[..3];
        static string Nome3(string v) => Cons(v) is { Length: > 3 } c ? $"{c[0]}{c[2]}{c[3]}" : (Cons(v) + Voc(v) + "XXX")[..3];

        public static string Calcola(string cognome, string nome, DateTime d, char sesso, string catastale)
        {
            string c = Cognome3(cognome) + Nome3(nome) + d.ToString("yy") + Mesi[d.Month - 1] + (d.Day + (sesso == 'F' ? 40 : 0)).ToString("00") + catastale;
            return c + Controllo(c);
        }

        static char Controllo(string c)
        {
            int t = 0;
            for (int i = 0; i < 15; i++) { int v = char.IsDigit(c[i]) ? c[i] - '0' : c[i] - 'A'; t += i % 2 == 0 ? Dispari[v] : v; }
            return (char)('A' + t % 26);
        }

        public static bool Valido(string cf) => cf != null && Cf.IsMatch(cf) && cf[15] == Controllo(cf);

        static string Normale(string cf) => new(cf.Select((c, i) => i is 6 or 7 or 9 or 10 or 12 or 13 or 14 && Omocodici.Contains(c) ? (char)('0' + Omocodici.IndexOf(c)) : c).ToArray());

        static (DateTime? nato, char sesso) Nascita(string n)
        {
            int yy = int.Parse(n[6..8]), gg = int.Parse(n[9..11]);
            int anno = yy + (yy <= DateTime.Today.Year % 100 ? 2000 : 1900);
            return (DateTime.TryParseExact($"{anno}-{Mesi.IndexOf(n[8]) + 1:00}-{gg % 40:00}", "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null,
                gg > 40 ? 'F' : 'M');
        }
    }
}
