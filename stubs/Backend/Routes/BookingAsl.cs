// Stand-in for the CUP backend: booking with a prescription through the ASL CUP (flussoPrenotazione 2): take the
// prescription in charge, first free slot per service, or the providing sites and their slots, next slot, confirm;
// and the ASL's screening campaigns.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Backend.Routes
{
    public static class BookingAsl
    {
        public static void Map(RouteGroupBuilder api, State s)
        {
            // ClassePayload {cf, cognome, nome, codici[1..2], app_version}
            Cup.On(api, s, "POST", "CreazionePrenotazioneASl", 2, (c, req, b) =>
            {
                var codici = Cup.Items(Cup.Node(b, "codici")).Select(x => x?.ToString()).ToList();
                var no = Cup.PresaInCarico(c, req, Cup.Str(b, "cf"), Cup.Str(b, "nome"), Cup.Str(b, "cognome"), null, codici.ElementAtOrDefault(0), codici.ElementAtOrDefault(1), out var x);
                return no ?? Api.Ok(new
                {
                    nre = x.imp.Nre, dataEmissioneRicetta = x.imp.emessa, x.imp.classePriorita, x.imp.codiceEsenzione,
                    prestazioni = x.imp.prestazioni.Select(p => new { desPrestazione = p.descrizione, codNazionale = p.codice, codPrestazione = p.codice, codCatalogo = p.codice, idPrestazione = p.codice, codiceSsnPrestazione = p.codice, codiceBranca = p.branca }),
                });
            });

            // One list per prescribed service: its first free slot anywhere in the ASL (empty if none).
            Cup.On(api, s, "GET", "StruttureErogatrici", 2, (c, req, b) =>
            {
                var x = Cup.Pending(c, req);
                if (x == null) return Api.Refuse(Cup.NessunaInCorso);
                var prime = x.imp.prestazioni.Select(p => Cup.Primo(Cup.Agende(c, x.struttura, p.codice))).ToList();
                x.sede = null;
                x.proposta = prime.Where(p => p != null).Select(p => p.Value).ToList();
                return Api.Ok(prime.Select(p => p == null ? new List<object>() : new List<object> { Proposta(p.Value.a, p.Value.t) }));
            });

            // Confirm the ASL slots.
            Cup.On(api, s, "GET", "ConfermaPrenotazioneAsl", 2, (c, req, b) => Cup.Conferma(c, req));

            Cup.On(api, s, "GET", "listaOfferteStruttureAsl", 2, (c, req, b) => Sedi(c, req));

            // ResponseStruttureErogatriciAsl {codiceStruttura, descrizioneStruttura}: the first slot there per service.
            Cup.On(api, s, "POST", "StruttureErogatrici", 2, (c, req, b) =>
            {
                var x = Cup.Pending(c, req);
                if (x == null) return Api.Refuse(Cup.NessunaInCorso);
                x.sede = Cup.Str(b, "codiceStruttura");
                x.proposta = x.imp.prestazioni.Select(p => Cup.Primo(Cup.Agende(c, x.struttura, p.codice).Where(a => a.sede == x.sede))).Where(p => p != null).Select(p => p.Value).ToList();
                return Api.Ok(x.proposta.Select(p => Proposta(p.a, p.t)));
            });

            // Next slot at the chosen site after the ones shown, or from the day in header dataRicerca.
            Cup.On(api, s, "GET", "prossimaDisponibilitaAsl", 2, (c, req, b) =>
            {
                var x = Cup.Pending(c, req);
                if (x == null) return Api.Refuse(Cup.NessunaInCorso);
                return Api.Ok(Cup.Prossima(c, x, (cur, a) => a.sede == (x.sede ?? cur.sede), Cup.Data(req.Headers["dataRicerca"])).Select(p => Proposta(p.a, p.t)));
            });

            // Body Utenza: the facility's campaigns the patient may join (by sex and age when the body has them).
            Cup.On(api, s, "POST", "Screening", 0, (c, req, b) =>
            {
                var tutte = c.d.screening.GetValueOrDefault(Api.Struttura(req)) ?? new List<Campagna>();
                string sesso = Cup.Str(b, "sesso")?.ToUpperInvariant();
                var nato = Cup.Data(Cup.Str(b, "dataNascita"));
                int? eta = nato == null ? null : (int)((DateTime.Today - nato.Value).TotalDays / 365.25);
                var adatte = tutte.Where(k => (string.IsNullOrEmpty(sesso) || k.sesso == "MF" || k.sesso == sesso) && (eta == null || (eta >= k.etaMin && eta <= k.etaMax))).ToList();
                string chi = $"{Cup.Str(b, "nome")} {Cup.Str(b, "cognome")}".Trim();
                return Api.Ok(new
                {
                    note = tutte.Count == 0 ? "Nessuna campagna di screening attiva presso la struttura"
                         : adatte.Count == 0 ? $"Nessuna campagna di screening attiva per {chi}" : $"Campagne di screening a cui {chi} può aderire",
                    screening = adatte,
                });
            });
        }

        // The providing sites (with free slots) of the services of the pending prescription.
        public static IResult Sedi(Ctx c, HttpRequest req)
        {
            var x = Cup.Pending(c, req);
            if (x == null) return Api.Refuse(Cup.NessunaInCorso);
            var codici = x.imp.prestazioni.Select(p => p.codice).ToHashSet();
            return Api.Ok(c.d.disponibilita.Where(a => a.struttura == x.struttura && codici.Contains(a.prestazione) && Cup.Primo(new[] { a }) != null && a.sede != null)
                                           .GroupBy(a => a.sede).Select(g => new { codiceStruttura = g.Key, descrizioneStruttura = g.First().desSede }));
        }

        // ResponseAppuntamentiPrenotazioneAsl
        static object Proposta(Agenda a, DateTime t) => new
        {
            idAppuntamento = $"{a.id}_{t:yyyyMMddHHmm}", a.desPrestazione, desStruttura = a.desSede, desAmbulatorio = a.desReparto, idPrestazione = a.prestazione, codiceStruttura = a.sede,
            idAmbulatorio = a.reparto, codiceBranca = "", dataAppuntamento = Cup.D(t) + " " + Cup.H(t), booleanNota = !string.IsNullOrEmpty(a.ubicazione), Nota = a.ubicazione,
        };
    }
}
