// Stand-in for the CUP backend: the route dictionaries' keys (the SecureStorage keys the app reads an
// endpoint URL from). Each maps to Api.Url(req, key) = …/appecupt/servizi/<key>; a key with no handler yet answers 404.
namespace Backend.Routes
{
    public static class Keys
    {
        // GET …/urlserviziapp/urlstandard: what the app needs before login (prelevaRotteLogin wipes the rest).
        public static readonly string[] Standard =
        {
            "Login", "listastrutture", "verificaTS", "registrazioneStep1", "registrazioneStep2", "Registrazione",
            "slideTutorial", "TerminiServizio", "recuperoPswOblio", "verificaPINPass", "ModificaPasswordOblio",
            "recoveryUsernameUrl", "ListaProvince", "ListaStatoCivile", "listaNazioni", "ListaComuni",
            "converticodicefiscale", "cambiaStrutturaPreferita", "credenzialiRemote", "updateTokenNotifiche",
            "loginRemota", "recuperoUsername", "recuperoPsw", "passwordSmarrita", "verificaPinPassword", "cambiaPasswordPin",
        };

        // GET …/urlserviziapp/ with header struttura: the per-facility services, fetched during login.
        // presaInCarico, presaInCaricoPridaNex: the values of Preferenze.ACTION_PRESA_IN_CARICO[_PRIDANEX]
        // (src/Services/Preferenze.cs).
        public static readonly string[] Struttura =
        {
            "InfoPersonali", "InfoContattoPersonale", "accettaTermini", "annullaPrenotazioneSospesa",
            "aggiungiContattoStep1", "AggiungiNuovoContatto", "modAssistito", "DeleteAssistito", "EliminaContatto",
            "eliminaContattoPersonale", "eliminaAccount", "infoPersonaliEmail", "urlCambioPassword", "cambiaPasswordAuth",
            "CreazionePrenotazione", "CreazionePrenotazioneASl", "presaInCarico", "presaInCaricoPridaNex",
            "StruttureErogatrici", "PrimaDisponibilita", "PrimaDisponibilitaOra", "primaDisponibilita", "ricercadata",
            "prossimaDisponibilitaAsl", "prossimaDataDisponibile", "ConfermaPrenotazione", "ConfermaPrenotazioneAsl",
            "listaOfferteStruttureAsl", "listaStruttureAsl", "listaPrestazioniAsl", "listaprestazionierogabili",
            "prenotazioneImpegnativaCaricaImpegnativa", "Ricetta", "Screening", "infoScreening", "cercaPerId",
            "listaMediciAlpi", "listaPrestazioniAlpi", "listaPrestazioniAlpiTutte", "listaDataAlpi", "ricercaDisponibilitaAlpi",
            "confermaPrenotazioneAlpi", "annullaPrenotazioneAlpi",
            "appuntamenti", "annulla", "annullaImpegnativa", "annullaImpegnativaFM", "EliminaAppuntamento", "cedolino",
            "spostamentoPrimaDisp", "spostamentoProssimaDisp", "spostamentoRicercaData", "spostamentoPrenota", "spostamentoAnnulla",
            "confermaSpostamento", "confermaspostamento", "cambioOperatoreImpegnativa", "immagineIdOperatore",
            "appuntamentiDaPagare", "inizializzaPagamento", "storicoPagamenti", "stampaRicevutaPagamento",
            "stampaInvioRicevuta", "inoltraRicevutaPagamento", "urlPagamento", "urlBase",
        };
    }
}
