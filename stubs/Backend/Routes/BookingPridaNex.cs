// Stand-in for the CUP backend: booking with a prescription through PridaNex / ASL Welsano (flussoPrenotazione 3):
// take the prescription in charge, presumed offers per service, the actual offer of a sub-ambulatory, next slot,
// the providing sites, confirm.
using System;
using System.Linq;
using Microsoft.AspNetCore.Routing;

namespace Backend.Routes
{
    public static class BookingPridaNex
    {
        public static void Map(RouteGroupBuilder api, State s)
        {
            // {datiAssistito: DatiUtenza, primoCodice, secondoCodice}
            Cup.On(api, s, "POST", "presaInCaricoPridaNex", 3, (c, req, b) =>
            {
                var p0 = Cup.Node(b, "datiAssistito");
                var no = Cup.PresaInCarico(c, req, Cup.Str(p0, "codiceFiscale"), Cup.Str(p0, "nome"), Cup.Str(p0, "cognome"), Cup.Str(p0, "email"), Cup.Str(b, "primoCodice"), Cup.Str(b, "secondoCodice"), out var x);
                return no ?? Api.Ok(new
                {
                    nre = x.imp.Nre, dataEmissioneRicetta = x.imp.emessa, x.imp.classePriorita, x.imp.codiceEsenzione,
                    prestazioni = x.imp.prestazioni.Select(p => new { desPrestazione = p.descrizione, codCatalogo = p.codice, codNazionale = p.codice, idPrestazione = p.codice }),
                });
            });

            // {codiceStruttura}: one list per service, the first slot of each sub-ambulatory offering it ("" = all sites).
            Cup.On(api, s, "POST", "StruttureErogatrici", 3, (c, req, b) =>
            {
                var x = Cup.Pending(c, req);
                if (x == null) return Api.Refuse(Cup.NessunaInCorso);
                string sede = Cup.Str(b, "codiceStruttura");
                x.sede = string.IsNullOrEmpty(sede) ? null : sede;
                return Api.Ok(x.imp.prestazioni.Select(p => Cup.Agende(c, x.struttura, p.codice).Where(a => x.sede == null || a.sede == x.sede)
                    .Select(a => Cup.Primo(new[] { a })).Where(t => t != null).OrderBy(t => t.Value.t).Select(t => Proposta(t.Value.a, t.Value.t)).ToList()));
            });

            // ?idSubAmbulatorio=: the actual offer there, one slot per service it provides.
            Cup.On(api, s, "GET", "PrimaDisponibilita", 3, (c, req, b) =>
            {
                var x = Cup.Pending(c, req);
                if (x == null) return Api.Refuse(Cup.NessunaInCorso);
                x.sub = req.Query["idSubAmbulatorio"];
                x.proposta = x.imp.prestazioni.Select(p => Cup.Primo(Cup.Agende(c, x.struttura, p.codice).Where(a => a.reparto == x.sub))).Where(p => p != null).Select(p => p.Value).ToList();
                return Api.Ok(x.proposta.Select(p => Proposta(p.a, p.t)));
            });

            Cup.On(api, s, "GET", "prossimaDisponibilitaAsl", 3, (c, req, b) =>
            {
                var x = Cup.Pending(c, req);
                if (x == null) return Api.Refuse(Cup.NessunaInCorso);
                return Api.Ok(Cup.Prossima(c, x, (cur, a) => a.reparto == (x.sub ?? cur.reparto), Cup.Data(req.Headers["dataRicerca"])).Select(p => Proposta(p.a, p.t)));
            });

            Cup.On(api, s, "GET", "ConfermaPrenotazioneAsl", 3, (c, req, b) => Cup.Conferma(c, req));
            Cup.On(api, s, "GET", "listaOfferteStruttureAsl", 3, (c, req, b) => BookingAsl.Sedi(c, req));
        }

        // ListaPropostePridaNex
        static object Proposta(Agenda a, DateTime t)
        {
            var medico = (a.medico ?? "").Split(' ', 2);
            return new
            {
                nomeMedico = medico[0], cognomeMedico = medico.ElementAtOrDefault(1), indirizzoSubAmbulatorio = a.ubicazione, idSubAmbulatorio = a.reparto, codiceMedico = a.matricola,
                codProdPrest = a.prestazione, tariffa = a.importo, dataAppuntamento = Cup.D(t) + " " + Cup.H(t), idAppuntamento = $"{a.id}_{t:yyyyMMddHHmm}", a.desPrestazione,
                desStruttura = a.desSede, desAmbulatorio = a.desUnitaOp, idPrestazione = a.prestazione, codiceStruttura = a.sede, idAmbulatorio = a.id, codiceBranca = "", tipoSubAmbulatorio = "SSN",
            };
        }
    }
}
