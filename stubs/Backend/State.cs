// Stand-in for the CUP backend / WsO2 gateway: in-memory state, seeded from data.json at each start.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Backend
{
    public class Struttura
    {
        public string codice { get; set; }
        public string descrizione { get; set; }
        public bool servizioAttivo { get; set; }
        public int flussoPrenotazione { get; set; }
        // Facility-side login: second (ASL) login required, and the feature flags the login answer carries.
        public bool loginStruttura { get; set; }
        public Dictionary<string, bool> abilitazioni { get; set; } = new();
        // Texts the login answer carries (messaggioPrePagamento, avvisoHome, …) over Data.messaggi; bookable services; providers (ASL/PridaNex).
        public Dictionary<string, string> messaggi { get; set; } = new();
        public List<string> prestazioni { get; set; } = new();
        public List<Erogatore> erogatori { get; set; } = new();
    }

    public class Erogatore
    {
        public string codiceStruttura { get; set; }
        public string descrizioneStruttura { get; set; }
        public List<string> prestazioni { get; set; } = new();
    }

    public class Slide
    {
        public string path { get; set; }
        public string titolo { get; set; }
        public string descrizione { get; set; }
    }

    public class Account
    {
        public string username { get; set; }
        // Plain seed password; once changed only passwordHash (lowercase hex SHA-512 of the UTF-8 password) is kept.
        public string password { get; set; }
        public string passwordHash { get; set; }
        public JsonObject utente { get; set; }
        public List<JsonObject> contatti { get; set; } = new();
        public bool terminiAccettati { get; set; }
        // A booking taken in charge but not confirmed (kept as utente.prenotazioneSospesa): set by the booking routes,
        // cleared by annullaPrenotazioneSospesa, reported by Login.
        [System.Text.Json.Serialization.JsonIgnore]
        public bool prenotazioneSospesa { get => utente?["prenotazioneSospesa"] is JsonValue v && v.TryGetValue<bool>(out var b) && b; set => utente["prenotazioneSospesa"] = value; }
        public string tokenNotifiche { get; set; }
        // The user's own accounts on facilities with loginStruttura (loginRemota), by facility code.
        public Dictionary<string, Credenziali> credenzialiStruttura { get; set; } = new();
        public string pin;
        public DateTime pinScadenza;
        public bool pinVerificato;

        public static string Sha512(string s) => Convert.ToHexString(System.Security.Cryptography.SHA512.HashData(System.Text.Encoding.UTF8.GetBytes(s ?? ""))).ToLowerInvariant();
        public string Hash => passwordHash ??= Sha512(password);
        public bool PasswordOk(string plain) => plain != null && Sha512(plain) == Hash;
        public bool HashOk(string sha512) => string.Equals(sha512, Hash, StringComparison.OrdinalIgnoreCase);
    }

    public class Credenziali
    {
        public string username { get; set; }
        public string password { get; set; }
    }

    // A user session (token from Login, sent back as x-access-token) and the facilities it passed loginRemota for.
    public class Accesso
    {
        public Account account;
        public HashSet<string> strutture = new();
    }

    public class Provincia { public string provincia { get; set; } public string codIstat { get; set; } }
    // codice: ISTAT code (its first 3 digits are the province's codIstat); catastale: the code in the codice fiscale.
    public class Comune { public string nome { get; set; } public string codice { get; set; } public string cap { get; set; } public string provinciaSigla { get; set; } public string catastale { get; set; } }
    public class Nazione { public string descrizione { get; set; } public string istat { get; set; } public string catastale { get; set; } }
    public class StatoCivile { public string id { get; set; } public string descrizione { get; set; } }

    // Booking side (Routes/Booking*.cs, Appointments.cs, Payments.cs). Dates in data.json: "dd/MM/yyyy[ HH:mm]",
    // or "+N[ HH:mm]" / "-N" = N days from the day the backend starts (Cup.Init makes them absolute).
    public class Servizio { public string codice { get; set; } public string descrizione { get; set; } public string branca { get; set; } }

    // A prescription: NRE = codice1 (5 characters) + codice2 (10), the two codes the app asks for.
    public class Impegnativa
    {
        public string codice1 { get; set; }
        public string codice2 { get; set; }
        public string codiceFiscale { get; set; }
        public string emessa { get; set; }
        public string classePriorita { get; set; }
        public string codiceEsenzione { get; set; }
        public List<Servizio> prestazioni { get; set; } = new();
        public string Nre => codice1 + codice2;
    }

    // An agenda: one service at one department/ambulatory of a facility; free slots = giorni x orari, minus booked ones.
    public class Agenda
    {
        public string id { get; set; }
        public string struttura { get; set; }
        public string sede { get; set; }
        public string desSede { get; set; }
        public string prestazione { get; set; }
        public string desPrestazione { get; set; }
        public string reparto { get; set; }
        public string desReparto { get; set; }
        public string desUnitaOp { get; set; }
        public string ubicazione { get; set; }
        public string medico { get; set; }
        public string matricola { get; set; }
        public string importo { get; set; }
        public List<string> giorni { get; set; } = new();
        public List<string> orari { get; set; } = new();
        [System.Text.Json.Serialization.JsonIgnore] public List<DateTime> Liberi { get; set; } = new();
    }

    public class Appuntamento { public string id { get; set; } public string agenda { get; set; } public string quando { get; set; } public string nota { get; set; } }

    // A booking (one prescription, or one ALPI visit: tipo "L") for a patient at a facility.
    public class Prenotazione
    {
        public string id { get; set; }
        public string struttura { get; set; }
        public string codiceFiscale { get; set; }
        public string nome { get; set; }
        public string cognome { get; set; }
        public string nre { get; set; }
        public string emessa { get; set; }
        public string classePriorita { get; set; }
        public string codiceEsenzione { get; set; }
        public string prenotata { get; set; }
        public string tipo { get; set; } = "S";
        public string email { get; set; }
        // Set for a booking made at the CUP desk: the app shows it once cambioOperatoreImpegnativa hands it over.
        public string operatore { get; set; }
        public string PrefissoAgendaRiferimento { get; set; }
        public string CodiceUnivoco { get; set; }
        public List<Appuntamento> appuntamenti { get; set; } = new();
    }

    public class Pagamento
    {
        public string idAccettazione { get; set; }
        public string codiceFiscale { get; set; }
        public string struttura { get; set; }
        public string prenotazione { get; set; }
        public string nre { get; set; }
        public string accettata { get; set; }
        public string importo { get; set; }
        public string tipoEntita { get; set; }
        public string idRichiestaSSOL { get; set; }
        public List<string> prestazioni { get; set; } = new();
        public bool pagato { get; set; }
        public string pagatoIl { get; set; }
    }

    public class Medico { public string matricola { get; set; } public string cognome { get; set; } public string nome { get; set; } public string codUnitaOperativa { get; set; } public string unitaOperativa { get; set; } public string idRisorsa { get; set; } }
    public class Alpi { public List<Medico> medici { get; set; } = new(); public List<Agenda> agende { get; set; } = new(); }
    public class Campagna { public int idPrestazione { get; set; } public int idContratto { get; set; } public int idPrestPerContratto { get; set; } public string codicePrestazione { get; set; } public string desPrestazione { get; set; } public string sesso { get; set; } public int etaMin { get; set; } public int etaMax { get; set; } }

    // One property per data.json section; later jobs add theirs here.
    public class Data
    {
        public List<Struttura> strutture { get; set; } = new();
        public Dictionary<string, List<Slide>> tutorial { get; set; } = new();
        public List<Account> accounts { get; set; } = new();
        public Dictionary<string, string> messaggi { get; set; } = new();
        public string termini { get; set; }
        // Sistema TS: whether it answers (verificaTS), and the people it knows that hold no account here.
        public bool servizioTS { get; set; } = true;
        public List<JsonObject> assistiti { get; set; } = new();
        public List<Provincia> province { get; set; } = new();
        public List<Comune> comuni { get; set; } = new();
        public List<Nazione> nazioni { get; set; } = new();
        public List<StatoCivile> statiCivili { get; set; } = new();
        public List<Impegnativa> impegnative { get; set; } = new();
        public List<Agenda> disponibilita { get; set; } = new();
        public List<Prenotazione> appuntamenti { get; set; } = new();
        public List<Pagamento> pagamenti { get; set; } = new();
        public Alpi alpi { get; set; } = new();
        public Dictionary<string, List<Campagna>> screening { get; set; } = new();
    }

    public class State
    {
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        public Data Data { get; }
        // Gateway tokens issued by /token, with their expiry.
        public ConcurrentDictionary<string, DateTime> Tokens { get; } = new();
        // Client credentials ("key:secret") the gateway accepts: the app's two pairs from its settings.
        public HashSet<string> Clients { get; } = new() { Settings.Get("consumer_key") + ":" + Settings.Get("consumer_secret"), Settings.Get("consumer_key_local") + ":" + Settings.Get("consumer_secret_local") };
        // User tokens issued by Login.
        public ConcurrentDictionary<string, Accesso> Sessioni { get; } = new();
        // Handlers that change Data lock on this.
        public object Lock { get; } = new();

        public State(string dataFile)
        {
            Data = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile), Json);
        }

        public Struttura Struttura(string codice) => Data.strutture.Find(s => s.codice == codice);

        // The account of a user token (the x-access-token header), or null.
        public Account Utente(string token) => token != null && Sessioni.TryGetValue(token, out var x) ? x.account : null;
    }
}
