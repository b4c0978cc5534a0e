// Stand-in for the CUP backend: private visits in the hospital (A.L.P.I., libera professione intramuraria):
// doctors, their services (agendas), the free dates of a week, confirm, cancel.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Backend.Routes
{
    public static class BookingAlpi
    {
        public static void Map(RouteGroupBuilder api, State s)
        {
            Cup.On(api, s, "GET", "listaMediciAlpi", 0, (c, req, b) => Api.Ok(c.d.alpi.medici.Where(m => Agende(c, req).Any(a => a.matricola == m.matricola))
                .Select(m => new { m.cognome, m.nome, m.codUnitaOperativa, m.unitaOperativa, m.matricola, IDRisorsaEsterna = m.idRisorsa })));
            Cup.On(api, s, "GET", "listaPrestazioniAlpiTutte", 0, (c, req, b) => Api.Ok(Agende(c, req).Select(a => Prestazione(c, a))));
            // ?idRisorsaEsternaMedico=: one doctor's services.
            Cup.On(api, s, "GET", "listaPrestazioniAlpi", 0, (c, req, b) =>
            {
                var m = c.d.alpi.medici.FirstOrDefault(m => m.idRisorsa == req.Query["idRisorsaEsternaMedico"]);
                return m == null ? Api.Refuse("Medico non trovato: " + req.Query["idRisorsaEsternaMedico"]) : Api.Ok(Agende(c, req).Where(a => a.matricola == m.matricola).Select(a => Prestazione(c, a)));
            });

            // ?idAgenda=&dataRicerca=dd/MM/yy: the free slots of that week (from the day up to the next Monday), as the app
            // asks week by week.
            Cup.On(api, s, "GET", "listaDataAlpi", 0, (c, req, b) =>
            {
                var a = Agende(c, req).FirstOrDefault(a => a.id == req.Query["idAgenda"]);
                if (a == null) return Api.Refuse("Scegliere il medico con cui prenotare la prestazione");
                var dal = Cup.Data(req.Query["dataRicerca"]) ?? DateTime.Today;
                var al = dal.AddDays(1);
                while (al.DayOfWeek != DayOfWeek.Monday) al = al.AddDays(1);
                return Api.Ok(a.Liberi.Where(t => t >= dal && t < al && t > DateTime.Now).Select(t => new
                {
                    codPrestazione = a.prestazione, a.desPrestazione, giorno = Cup.Giorno(t), data = Cup.D(t), ora = Cup.H(t), orarioDaVisualizzare = Cup.H(t), postiLiberi = "1", a.importo,
                    a.matricola, a.medico, reparto = new { codUnitaOp = a.reparto, a.desReparto, a.desUnitaOp, codReparto = a.reparto },
                }));
            });

            // PrenotazioneAlpi with assistito: books the slot (a WebHospital booking of tipo "L").
            Cup.On(api, s, "POST", "confermaPrenotazioneAlpi", 0, (c, req, b) =>
            {
                var chi = Cup.Node(b, "assistito");
                string cf = Cup.Str(chi, "codiceFiscale");
                if (string.IsNullOrEmpty(cf)) return Api.Refuse("Selezionare prima il contatto per cui prenotare");
                if (Cup.Estraneo(c, req, cf) is IResult no) return no;
                var a = Agende(c, req).FirstOrDefault(a => a.matricola == Cup.Str(b, "matricola") && a.prestazione == Cup.Str(b, "codPrestazione"));
                var t = Cup.Data(Cup.Str(b, "data") + " " + Cup.Str(b, "ora"));
                if (a == null || t == null || !a.Liberi.Contains(t.Value)) return Api.Refuse("L'orario scelto non è più disponibile: sceglierne un altro");
                var p = Cup.Prenota(c, Api.Struttura(req), cf, Cup.Str(chi, "nome"), Cup.Str(chi, "cognome"), Cup.Str(chi, "email"), null, "L", new List<(Agenda, DateTime)> { (a, t.Value) });
                p.PrefissoAgendaRiferimento = "ALPI"; p.CodiceUnivoco = p.id[1..];
                return Api.Ok($"Visita in libera professione prenotata (codice {p.PrefissoAgendaRiferimento}{p.CodiceUnivoco}): {a.desPrestazione} con {a.medico} il {Cup.D(t.Value)} alle {Cup.H(t.Value)}");
            });

            // {idPrenotazioneNoSogei = PrefissoAgendaRiferimento + CodiceUnivoco, CodiceFiscale, TipoUtenza}
            Cup.On(api, s, "POST", "annullaPrenotazioneAlpi", 0, (c, req, b) =>
            {
                string id = Cup.Str(b, "idPrenotazioneNoSogei"), cf = Cup.Str(b, "CodiceFiscale");
                if (Cup.Estraneo(c, req, cf) is IResult no) return no;
                var p = c.d.appuntamenti.FirstOrDefault(p => p.tipo == "L" && p.struttura == Api.Struttura(req) && p.PrefissoAgendaRiferimento + p.CodiceUnivoco == id
                                                            && string.Equals(p.codiceFiscale, cf, StringComparison.OrdinalIgnoreCase));
                if (p == null) return Api.Refuse($"Prenotazione {id} non trovata o già annullata");
                if (!Cup.Modificabile(p)) return Api.Refuse(Cup.Entro48);
                Appointments.Annulla(c, p);
                return Api.Ok($"La visita in libera professione {id} è stata annullata");
            });
        }

        static IEnumerable<Agenda> Agende(Ctx c, HttpRequest req) => c.d.alpi.agende.Where(a => a.struttura == Api.Struttura(req));

        // Prestazioni (ALPI): a doctor's service, its agenda.
        static object Prestazione(Ctx c, Agenda a) => new { codPrestazione = a.prestazione, a.desPrestazione, codUnitaOp = a.reparto, a.importo, a.matricola, a.medico, IDAgenda = a.id };
    }
}
