// Stand-in for the CUP backend: booking with a prescription through WebHospital (flussoPrenotazione 1):
// take the prescription in charge, the services and their departments, first/next free slot, confirm.
using System;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Backend.Routes
{
    public static class BookingWebHospital
    {
        public static void Map(RouteGroupBuilder api, State s)
        {
            // ClassePayload {cf, cognome, nome, codici[1..2], app_version}
            Cup.On(api, s, "POST", "CreazionePrenotazione", 1, (c, req, b) =>
            {
                var codici = Cup.Items(Cup.Node(b, "codici")).Select(x => x?.ToString()).ToList();
                var no = Cup.PresaInCarico(c, req, Cup.Str(b, "cf"), Cup.Str(b, "nome"), Cup.Str(b, "cognome"), null, codici.ElementAtOrDefault(0), codici.ElementAtOrDefault(1), out var x);
                return no ?? Api.Ok(new
                {
                    nre = x.imp.Nre, dataEmissioneRicetta = x.imp.emessa, x.imp.classePriorita, x.imp.codiceEsenzione,
                    prestazioni = x.imp.prestazioni.Select(p => new { desPrestazione = p.descrizione, codNazionale = p.codice, codPrestazione = p.codice, codRegionale = "R" + p.codice, reparto = new { } }),
                });
            });

            // The prescribed services this facility provides, each with its departments (listaPrestazioni), and the others.
            Cup.On(api, s, "GET", "StruttureErogatrici", 1, (c, req, b) =>
            {
                var x = Cup.Pending(c, req);
                if (x == null) return Api.Refuse(Cup.NessunaInCorso);
                var righe = x.imp.prestazioni.Select(p => (p, ag: Cup.Agende(c, Api.Struttura(req), p.codice).ToList())).ToList();
                return Api.Ok(new
                {
                    erogabili = righe.Where(r => r.ag.Count > 0).Select(r => new
                    {
                        desPrestazione = r.p.descrizione, codNazionale = r.p.codice, codPrestazione = r.ag.Count == 1 ? r.ag[0].id : "", codRegionale = "R" + r.p.codice,
                        reparto = r.ag.Count == 1 ? Reparto(r.ag[0]) : new { codUnitaOp = "", codReparto = "", desReparto = "", desUnitaOp = "", ubicazioneReparto = "", nomeMedico = "" },
                        listaPrestazioni = r.ag.Select(a => new { a.desPrestazione, codNazionale = r.p.codice, codPrestazione = a.id, codRegionale = "R" + r.p.codice, reparto = Reparto(a) }),
                    }),
                    nonErogabili = righe.Where(r => r.ag.Count == 0).Select(r => new { desPrestazione = r.p.descrizione, codNazionale = r.p.codice, codPrestazione = r.p.codice, listaPrestazioni = new object[0] }),
                });
            });

            // Body: the rows on screen (codPrestazione = the chosen department's agenda).
            Cup.On(api, s, "POST", "PrimaDisponibilita", 1, (c, req, b) =>
            {
                var x = Cup.Pending(c, req);
                if (x == null) return Api.Refuse(Cup.NessunaInCorso);
                var righe = Cup.Items(b).Select(r => (r, a: Cup.Ag(c, Cup.Str(r, "codPrestazione")))).ToList();
                var trovate = righe.Select(r => r.a == null ? null : Cup.Primo(new[] { r.a })).ToList();
                x.proposta = trovate.Where(t => t != null).Select(t => t.Value).ToList();
                return Api.Ok(new
                {
                    esamiDisponibili = x.proposta.Select(p => Proposta(p.a, p.t)),
                    esamiNonDisponibili = righe.Where((r, i) => trovate[i] == null).Select(r => new { desPrestazione = Cup.Str(r.r, "desPrestazione"), codNazionale = Cup.Str(r.r, "codNazionale") }),
                });
            });

            // Next slot after the one shown, per department; ricercadata: the first from the day in header dataRicerca.
            Cup.Handler prossima = (c, req, b) =>
            {
                var x = Cup.Pending(c, req);
                if (x == null) return Api.Refuse(Cup.NessunaInCorso);
                var prima = x.proposta;
                var nuove = Cup.Prossima(c, x, (cur, a) => a.id == cur.id, Cup.Data(req.Headers["dataRicerca"]));
                return Api.Ok(new
                {
                    esamiDisponibili = nuove.Select(p => Proposta(p.a, p.t)),
                    esamiNonDisponibili = prima.Where(p => nuove.All(n => n.a != p.a)).Select(p => new { p.a.desPrestazione, codNazionale = p.a.prestazione }),
                });
            };
            Cup.On(api, s, "GET", "PrimaDisponibilitaOra", 1, prossima);
            Cup.On(api, s, "GET", "ricercadata", 1, prossima);

            Cup.On(api, s, "GET", "ConfermaPrenotazione", 1, (c, req, b) => Cup.Conferma(c, req));
        }

        public static object Reparto(Agenda a) => new
        {
            codUnitaOp = a.reparto, codReparto = a.reparto, a.desReparto, a.desUnitaOp, ubicazioneReparto = a.ubicazione, ubicazioneUnitaOp = a.desSede, nomeMedico = a.medico, latitudine = "", longitudine = "",
        };

        // primaDisponibilita (also the moves' answer).
        public static object Proposta(Agenda a, DateTime t) => new
        {
            a.desPrestazione, codNazionale = a.prestazione, codPrestazione = a.id, codRegionale = "R" + a.prestazione, reparto = Reparto(a), nota = "", booleanNota = false,
            idTransazione = $"{a.id}_{t:yyyyMMddHHmm}", giornoDellaSettimana = Cup.Giorno(t), data = Cup.D(t), ora = Cup.H(t),
        };
    }
}
