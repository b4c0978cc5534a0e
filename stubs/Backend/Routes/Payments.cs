// Stand-in for the CUP backend and its payment provider: what a patient has to pay at a facility (in the model of
// the facility's family), the link to the payment page, the paid ones and their receipt (a PDF); plus, outside the
// API, the payment page itself (it says "non pagato" until paid) and the example picture of the booking code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Backend.Routes
{
    public static class Payments
    {
        public static void Map(RouteGroupBuilder api, State s)
        {
            // Body Utenza: the contact; flusso 3 answers ResponseAppuntamentiPridaNex, 2 ResponsePagamentiGPI, others ResponsePagamenti.
            Cup.On(api, s, "POST", "appuntamentiDaPagare", 0, (c, req, b) => Lista(c, req, b, false));
            Cup.On(api, s, "POST", "storicoPagamenti", 0, (c, req, b) => Lista(c, req, b, true));

            // {codiceFiscale, id, idAccettazione, tipoEntita, idRichiestaSSOL}: the link the app opens in the browser.
            Cup.On(api, s, "POST", "inizializzaPagamento", 0, (c, req, b) =>
            {
                var p = Trova(c, req, b);
                if (p == null) return Api.Refuse($"Pagamento {Cup.Str(b, "idAccettazione")} non trovato");
                if (p.pagato) return Api.Refuse($"Il pagamento {p.idAccettazione} risulta già effettuato il {p.pagatoIl}");
                return Api.Ok($"{req.Scheme}://{req.Host}/pagamento/{p.idAccettazione}");
            });

            // Same body (PridaNex sends only the three payment ids): the receipt as base64 PDF text.
            Cup.On(api, s, "POST", "stampaRicevutaPagamento", 0, (c, req, b) =>
            {
                var p = Trova(c, req, b);
                if (p == null) return Api.Refuse($"Pagamento {Cup.Str(b, "idAccettazione")} non trovato");
                if (!p.pagato) return Api.Refuse($"La ricevuta del pagamento {p.idAccettazione} sarà disponibile dopo il pagamento");
                var chi = Cup.Persona(c, p.codiceFiscale);
                return Api.Ok(Convert.ToBase64String(Pdf(
                    "Ricevuta di pagamento", s.Struttura(p.struttura)?.descrizione, $"Pagamento {p.idAccettazione} (richiesta {p.idRichiestaSSOL})",
                    $"Assistito: {Cup.Str(chi, "nome")} {Cup.Str(chi, "cognome")} - {p.codiceFiscale}", p.nre == null ? "" : "Impegnativa: " + p.nre,
                    "Prestazioni: " + string.Join(", ", Prestazioni(c, p)), $"Importo: {p.importo} euro - pagato il {p.pagatoIl}")));
            });
        }

        // Outside the API prefix (BackendServer maps it on the app): the payment page, the test-only way to pay, the picture.
        public static void MapPagine(WebApplication app, State s)
        {
            app.MapGet("/pagamento/{id}", (string id) =>
            {
                var c = Cup.Context(s);
                lock (s.Lock)
                {
                    var p = c.d.pagamenti.FirstOrDefault(x => x.idAccettazione == id);
                    if (p == null) return Results.NotFound();
                    string stato = p.pagato ? "pagato il " + p.pagatoIl : "non pagato";
                    return Results.Content($"<html><body><h1>Pagamento {WebUtility.HtmlEncode(id)}</h1><p>{WebUtility.HtmlEncode(string.Join(", ", Prestazioni(c, p)))}</p>"
                                         + $"<p>Importo: {p.importo} euro</p><p>Stato: {stato}</p></body></html>", "text/html; charset=utf-8");
                }
            });
            // Test only: the payment provider's confirmation, which no app call can give; a test calls it to mark a payment paid.
            app.MapPost("/test/pagamenti/{id}/pagato", (string id) =>
            {
                var c = Cup.Context(s);
                lock (s.Lock)
                {
                    var p = c.d.pagamenti.FirstOrDefault(x => x.idAccettazione == id);
                    if (p == null) return Results.NotFound();
                    p.pagato = true; p.pagatoIl = Cup.D(DateTime.Today);
                    return Results.Ok();
                }
            });
            app.MapGet("/immagini/codice-prenotazione.png", () => Results.Bytes(Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="), "image/png"));
        }

        static Pagamento Trova(Ctx c, HttpRequest req, System.Text.Json.Nodes.JsonNode b)
        {
            string cf = Cup.Str(b, "codiceFiscale"), id = Cup.Str(b, "idAccettazione");
            return c.d.pagamenti.FirstOrDefault(p => p.struttura == Api.Struttura(req) && p.idAccettazione == id && (cf == null || string.Equals(p.codiceFiscale, cf, StringComparison.OrdinalIgnoreCase))
                                                  && Cup.Estraneo(c, req, p.codiceFiscale) == null);
        }

        static IResult Lista(Ctx c, HttpRequest req, System.Text.Json.Nodes.JsonNode b, bool pagati)
        {
            string cf = Cup.Str(b, "codiceFiscale");
            if (Cup.Estraneo(c, req, cf) is IResult no) return no;
            int flusso = c.s.Struttura(Api.Struttura(req)).flussoPrenotazione;
            return Api.Ok(c.d.pagamenti.Where(p => p.struttura == Api.Struttura(req) && p.pagato == pagati && string.Equals(p.codiceFiscale, cf, StringComparison.OrdinalIgnoreCase))
                                       .Select(p => Vista(c, p, flusso)).ToList());
        }

        static IEnumerable<string> Prestazioni(Ctx c, Pagamento p)
        {
            var pren = c.d.appuntamenti.FirstOrDefault(x => x.id == p.prenotazione);
            return pren == null ? p.prestazioni : pren.appuntamenti.Select(x => Cup.Ag(c, x.agenda)?.desPrestazione);
        }

        static object Vista(Ctx c, Pagamento p, int flusso)
        {
            var pren = c.d.appuntamenti.FirstOrDefault(x => x.id == p.prenotazione);
            var items = pren?.appuntamenti.Select(x => (x, a: Cup.Ag(c, x.agenda), t: Cup.Dt(x.quando))).ToList();
            var chi = Cup.Persona(c, p.codiceFiscale);
            switch (flusso)
            {
                case 2:
                    return new
                    {
                        p.nre, dataEmissioneRicetta = pren?.emessa, classePriorita = pren?.classePriorita, idTransazione = p.idAccettazione, importoTotale = p.importo, p.idAccettazione, p.tipoEntita, p.idRichiestaSSOL,
                        appuntamenti = items?.Select(i => (object)new { codAppuntamento = i.x.id, i.a.desPrestazione, codPrestazione = i.a.prestazione, dataAppuntamento = Cup.D(i.t), oraAppuntamento = Cup.H(i.t), ambulatorio = Appointments.Ambulatorio(i.a) })
                                      ?? p.prestazioni.Select(d => (object)new { desPrestazione = d }),
                    };
                case 3:
                    return new
                    {
                        p.nre, dataPrenotazione = pren?.prenotata ?? p.accettata, dataEmissioneRicetta = pren?.emessa, dataPagamento = p.pagatoIl, tipoPagamento = p.pagato ? "pagoPA" : null, p.codiceFiscale,
                        classePriorita = pren?.classePriorita, p.importo, prezzo = p.importo, idTransazione = p.idAccettazione, stampaRicevuta = p.pagato, p.pagato, p.idAccettazione, p.tipoEntita, p.idRichiestaSSOL,
                        appuntamenti = items?.Select(i => Appointments.ItemPridaNex(pren, i.x, i.a, i.t, p))
                                      ?? p.prestazioni.Select(d => (object)new { desPrestazione = d, p.idAccettazione, p.nre, p.codiceFiscale, dataPagamento = p.pagatoIl }),
                    };
                default:
                    return new
                    {
                        p.nre, p.importo, classePriorita = pren?.classePriorita, dataEmissioneRicetta = pren?.emessa, tipoPrenotazione = pren?.tipo, dataDiPrenotazione = pren?.prenotata, dataAccettazione = p.accettata,
                        idTransazione = p.idAccettazione, codiceAssistito = p.codiceFiscale, nomeAssistito = Cup.Str(chi, "nome"), cognomeAssistito = Cup.Str(chi, "cognome"),
                        enable = !p.pagato, stato = p.pagato ? "Pagato il " + p.pagatoIl : "Da pagare", tipoDocumento = "RIC", annoDocumento = Cup.Dt(p.accettata).Year.ToString(), progDocumento = p.idAccettazione,
                        p.idAccettazione, p.tipoEntita, p.idRichiestaSSOL,
                        appuntamenti = items?.Select(i => Appointments.ItemWebHospital(pren, i.x, i.a, i.t)) ?? p.prestazioni.Select(d => (object)new { desPrestazione = d }),
                    };
            }
        }

        // A one-page PDF with these lines (Helvetica), offsets computed for the xref table.
        public static byte[] Pdf(params string[] righe)
        {
            static string Esc(string t) => (t ?? "").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var testo = new StringBuilder("BT /F1 12 Tf 50 790 Td 16 TL");
            foreach (var r in righe) testo.Append($" ({Esc(r)}) '");
            testo.Append(" ET");
            var lat = Encoding.Latin1;
            string[] obj =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                $"<< /Length {lat.GetByteCount(testo.ToString())} >>\nstream\n{testo}\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offs = new List<int>();
            for (int i = 0; i < obj.Length; i++) { offs.Add(lat.GetByteCount(pdf.ToString())); pdf.Append($"{i + 1} 0 obj\n{obj[i]}\nendobj\n"); }
            int xref = lat.GetByteCount(pdf.ToString());
            pdf.Append($"xref\n0 {obj.Length + 1}\n0000000000 65535 f \n");
            foreach (var o in offs) pdf.Append($"{o:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {obj.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return lat.GetBytes(pdf.ToString());
        }
    }
}
