// Payments: paying a booked appointment (default flow, PridaNex, GPI), the history with its
// receipt, the doctor card; the payment provider confirms a payment only through the backend's
// test call.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Platform;
using Xunit;

namespace AlleLin.Tests
{
    public class PagamentiTest : AppTest
    {
        /// <summary>
        /// One client is shared by every test in the class. It reads payment links and calls the
        /// backend's test endpoint.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient();

        [Fact]
        public void PayingABookedAppointmentOpensThePaymentLinkWhichAnswersUnpaid()
        {
            ApriPagamenti("Paga");
            Phone.Do("tap Rossi Mario");
            Attendi("Da pagare");
            Phone.Do("tap Da pagare");
            Assert.True(Phone.WaitForText("rimborsabile"), Phone.Screen);
            // Answering "si" makes the phone print the link it would open. The link is then
            // fetched directly and must answer unpaid, matching the backend record.
            string link = Stampato(() => Phone.Answer("si"), "the phone would open: ");

            Assert.Equal(Backend.Urls.First() + "/pagamento/ACC0001", link);
            Assert.Contains("non pagato", Http.GetStringAsync(link).Result);
            Assert.False(Stato.Data.pagamenti.Single(p => p.idAccettazione == "ACC0001").pagato);
        }

        [Fact]
        public void APaymentMarkedPaidMovesToTheHistoryAndItsReceiptOpensAsPdf()
        {
            ApriPagamenti("Paga");
            Phone.Do("tap Rossi Mario");
            Attendi("1500A1000000009");
            // The payment is marked paid through the backend's test call while the list is open.
            // Going back and into Storico then shows it with its receipt.
            Pagato("ACC0001");
            Phone.Do("back");
            Attendi("Storico");
            Phone.Do("tap Storico");
            Attendi("Rossi Mario");
            Phone.Do("tap Rossi Mario");
            Attendi("1500A1000000009");
            Assert.Contains("1500A0900000123", Phone.Screen);

            // The receipt tap prints a local file path. That file is read and must be a PDF that
            // names the payment.
            string pdf = File.ReadAllText(Stampato(() => Phone.Do("tap Ricevuta"), "the phone would open the file (Seleziona app): "));
            Assert.StartsWith("%PDF-", pdf);
            Assert.Contains("Pagamento ACC0001", pdf);
        }

        [Fact]
        public void PridaNexPaysThroughTheLinkAndOpensTheReceiptOfAPaidOne()
        {
            // The account's preferred facility is set in the backend: PridaNex (flusso 3).
            Stato.Data.accounts.Single(a => a.username == "mario.rossi").utente["strutturaPreferita"] = "150903";
            ApriPagamenti("Paga");
            Phone.Do("tap Rossi Mario");
            Attendi("1500C0900000789");
            Phone.Do("tap Paga");
            Assert.True(Phone.WaitForText("rimborsabile"), Phone.Screen);
            Assert.Equal(Backend.Urls.First() + "/pagamento/ACC0005", Stampato(() => Phone.Answer("si"), "the phone would open: "));

            // After paying, the page still offers Storico, where another payment of this facility
            // that is already paid has its receipt.
            Attendi("Storico");
            Phone.Do("tap Storico");
            Attendi("Rossi Mario");
            Phone.Do("tap Rossi Mario");
            Attendi("1500C0900000790");
            Assert.Contains("Pagamento ACC0006", File.ReadAllText(Stampato(() => Phone.Do("tap Ricevuta"), "the phone would open the file (Seleziona app): ")));
        }

        [Fact]
        public void GpiPaymentShowsTheListTheBackendAnswers()
        {
            // GPI (flusso 2), without the facility's own login; the payment is confirmed while the
            // list is open, so the list the payment call answers is empty.
            Stato.Data.accounts.Single(a => a.username == "mario.rossi").utente["strutturaPreferita"] = "150902";
            Stato.Data.strutture.Single(s => s.codice == "150902").loginStruttura = false;
            ApriPagamenti("Paga");
            Phone.Do("tap Rossi Mario");
            Attendi("1500B2000000009");
            Assert.Contains("Importo: €15.49", Phone.Screen);
            Pagato("ACC0004");
            Phone.Do("tap glyph");
            Assert.True(Phone.WaitForText("rimborsabile"), Phone.Screen);
            Phone.Answer("si");

            Attendi("Ops non hai appuntamenti da pagare");
        }

        [Fact]
        public void WithNothingToPayTheListShowsTheEmptyNotice()
        {
            // Removing every unpaid payment of this fiscal code leaves nothing to pay, while paid
            // ones stay in the history.
            Stato.Data.pagamenti.RemoveAll(p => p.codiceFiscale == "RSSMRA80A01H501U" && !p.pagato);
            ApriPagamenti("Paga");
            Phone.Do("tap Rossi Mario");

            Attendi("Ops non hai appuntamenti da pagare");
        }

        [Fact]
        public void DoctorCardRefusesAFifteenCharacterFiscalCode()
        {
            ApriPagamenti("Medico");
            Attendi("Avanti");
            Phone.Do("type \"Codice Fiscale\" RSSMRA80A01H501");
            // A 15-character code must make the returned text contain the error glyph, and the
            // 16-character code below must not.
            Assert.Contains("\uE707", Phone.Do("tap Avanti"));

            Phone.Do("type \"Codice Fiscale\" RSSMRA80A01H501U");
            Assert.DoesNotContain("\uE707", Phone.Do("tap Avanti"));
        }

        /// <summary>
        /// Logs in, opens the Pagamenti tile and picks the option by its text: "Paga" for the list
        /// or "Medico" for the doctor card.
        /// </summary>
        private static void ApriPagamenti(string scelta)
        {
            Accedi();
            Attendi("Paga o consulta");
            Phone.Do("tap Pagamenti");
            Attendi("Storico");
            Phone.Do("tap " + scelta);
        }

        /// <summary>
        /// Posting to the test endpoint marks the payment paid in the backend.
        /// EnsureSuccessStatusCode throws on a non-success status, which fails the test at that
        /// point.
        /// </summary>
        private void Pagato(string idAccettazione) =>
            Http.PostAsync(Backend.Urls.First() + "/test/pagamenti/" + idAccettazione + "/pagato", null).Result.EnsureSuccessStatusCode();

        /// <summary>
        /// Runs the touches and returns what the phone printed after the mark (a link, a file).
        /// </summary>
        private static string Stampato(Action tocchi, string segno)
        {
            // The previous console is restored in finally, so a failed wait still leaves later
            // tests printing normally.
            TextWriter console = Console.Out;
            StringWriter testo = new StringWriter();
            TextWriter scritto = TextWriter.Synchronized(testo);
            Console.SetOut(scritto);
            try
            {
                tocchi();
                // Polls for up to 20 seconds because the phone may print after the touches return.
                // The buffer is read under a lock on the synchronized wrapper, which its writes
                // also take.
                Assert.True(Phone.WaitFor(() => { lock (scritto) return testo.ToString().Contains(segno); }, TimeSpan.FromSeconds(20)), "not printed: " + segno);
                lock (scritto)
                {
                    // Takes the first line holding the mark and returns what follows it, trimmed.
                    // For example, "the phone would open: X/pagamento/ACC0001\r" gives
                    // "X/pagamento/ACC0001", and the trim also drops the carriage return left by
                    // splitting on '\n'.
                    string riga = testo.ToString().Split('\n').First(r => r.Contains(segno));
                    return riga.Substring(riga.IndexOf(segno) + segno.Length).Trim();
                }
            }
            finally
            {
                Console.SetOut(console);
            }
        }
    }
}
