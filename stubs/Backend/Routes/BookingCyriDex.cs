// Stand-in for the CUP backend: booking with a prescription through CyriDex/FennoDex (AOU, flussoPrenotazione 4):
// take the prescription in charge (services with their departments), first free slot, next date, confirm.
using System;
using System.Linq;
using Microsoft.AspNetCore.Routing;

namespace Backend.Routes
{
    public static class BookingCyriDex
    {
        public static void Map(RouteGroupBuilder api, State s)
        {
            // {datiAssistito: DatiUtenza, primoCodice, secondoCodice} on the key of Preferenze.ACTION_PRESA_IN_CARICO.
            Cup.On(api, s, "POST", "presaInCarico", 4, (c, req, b) =>
            {
                var p0 = Cup.Node(b, "datiAssistito");
                var no = Cup.PresaInCarico(c, req, Cup.Str(p0, "codiceFiscale"), Cup.Str(p0, "nome"), Cup.Str(p0, "cognome"), Cup.Str(p0, "email"), Cup.Str(b, "primoCodice"), Cup.Str(b, "secondoCodice"), out var x);
                return no ?? Api.Ok(new
                {
                    nre = x.imp.Nre, dataEmissioneRicetta = x.imp.emessa, x.imp.classePriorita, x.imp.codiceEsenzione,
                    prestazioni = x.imp.prestazioni.Select((p, i) => new
                    {
                        idPrescrizione = $"{x.imp.Nre}-{i + 1}", desPrestazione = p.descrizione, codCatalogo = p.codice, codNazionale = p.codice, idPrestazione = "", codiceSsnPrestazione = p.codice,
                        codiceBranca = p.branca, convenzione = "SSN",
                        reparti = Cup.Agende(c, x.struttura, p.codice).Select(a => new { idPrestazione = a.id, codicePrestazione = a.prestazione, descrizionePrestazione = $"{a.desPrestazione} - {a.desReparto}" }),
                    }),
                });
            });

            // [{idPrestazione}] (the chosen departments' agendas), header dataRicerca: first slot from that day.
            Cup.On(api, s, "POST", "PrimaDisponibilita", 4, (c, req, b) => Cerca(c, Cup.Pending(c, req), b, Cup.Data(req.Headers["dataRicerca"])));
            // Same body, header dataRicerca = the day after the latest slot on screen.
            Cup.On(api, s, "POST", "prossimaDataDisponibile", 4, (c, req, b) => Cerca(c, Cup.Pending(c, req), b, Cup.Data(req.Headers["dataRicerca"]), true));
            // [{idPrestazione}]: books the slots on screen of those agendas.
            Cup.On(api, s, "POST", "ConfermaPrenotazione", 4, (c, req, b) =>
            {
                var ids = Cup.Items(b).Select(i => Cup.Str(i, "idPrestazione")).ToHashSet();
                return Cup.Conferma(c, req, p => ids.Contains(p.a.id));
            });
        }

        static Microsoft.AspNetCore.Http.IResult Cerca(Ctx c, Pratica x, System.Text.Json.Nodes.JsonNode b, DateTime? dal, bool prossima = false)
        {
            if (x == null) return Api.Refuse(Cup.NessunaInCorso);
            var trovate = Cup.Items(b).Select(i => Cup.Ag(c, Cup.Str(i, "idPrestazione"))).Where(a => a != null).Select(a => Cup.Primo(new[] { a }, null, dal))
                                      .Where(t => t != null).Select(t => t.Value).ToList();
            if (!prossima || trovate.Count > 0) x.proposta = trovate;
            return Api.Ok(trovate.Select(p => Proposta(p.a, p.t)));
        }

        // ResponsePrimaDisponibilitaFennoDex (also the moves' answer).
        public static object Proposta(Agenda a, DateTime t) => new
        {
            idAppuntamento = $"{a.id}_{t:yyyyMMddHHmm}", a.desPrestazione, desStruttura = a.desSede, desAmbulatorio = a.desReparto, idPrestazione = a.id, idPrestazioneAnagrafica = a.id,
            codiceStruttura = a.struttura, idAmbulatorio = a.reparto, codiceBranca = "", dataAppuntamento = Cup.D(t) + " " + Cup.H(t), convenzione = "SSN", codCatalogo = a.prestazione,
            a.importo, costo = a.importo,
        };
    }
}
