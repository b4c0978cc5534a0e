/*
 * Books SSN visits with a prescription through the simulated phone. Each test logs in, chooses SSN
 * on the booking tile, picks a contact and sends the prescription's second code, then goes through
 * department, availability and confirmation. Expected times come from the free slots in
 * Stato.Data, formatted as the app shows them. Tests check the stored bookings, the account's
 * pending-booking flag and the listing on the appointments page.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using AlleLin.ViewModels.Appuntamenti.WebHospital;
using Platform;
using Xunit;

namespace AlleLin.Tests
{
    // Booking with a prescription at the preferred facility of mario.rossi (150901: WebHospital, alpi on).
    public class PrenotazioneTest : AppTest
    {
        [Fact]
        public void PrescriptionIsBookedAtTheNextAvailabilityAndListed()
        {
            ApriImpegnativa("Rossi Mario");
            Phone.Do("type \"Secondo codice impegnativa\" 1000000001");
            Phone.Do("tap INVIA");
            Attendi("più reparti");
            Phone.Answer("ok");
            Phone.Do("tap Clicca per selezionare");
            Attendi("Ambulatorio di cardiologia preventiva");
            Phone.Do("tap Reparto - Cardiologia");
            Attendi("Avanti");
            Phone.Do("tap Avanti");
            Attendi("Prossima Disponibilità");
            // These are the agenda's first two free slots. The first is offered at once, and
            // tapping Prossima Disponibilità moves to the second, which is the one booked.
            var liberi = Stato.Data.disponibilita.Single(a => a.id == "WH-CARD-A").Liberi.Take(2).ToList();
            Assert.Contains(Quando(liberi[0]), Phone.Screen);

            Phone.Do("tap Prossima Disponibilità");
            Attendi(Quando(liberi[1]));
            Phone.Do("tap Prenota");
            Attendi("Controlla i dati");
            Phone.Answer("si");
            Attendi("confermata");
            Phone.Answer("ok");
            Attendi("Appuntamenti |");

            // The prescription number ends with the typed second code, and the booking must hold
            // the second slot in that agenda.
            var prenotazione = Stato.Data.appuntamenti.Single(p => p.nre == "1500A1000000001");
            Assert.Contains(prenotazione.appuntamenti, a => a.agenda == "WH-CARD-A" && a.quando == Quando(liberi[1]));
            Phone.Do("tap Appuntamenti |");
            Attendi("Giulia");
            Phone.Do("tap Mario");
            Assert.True(Phone.WaitFor(() => (Phone.CurrentPage.BindingContext as AppuntamentiViewModelWebHospital)?.ListaImpegnativa?.Any(i => i.nre == prenotazione.nre) == true, TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public void WithoutAlpiThePrenotaTileOpensThePrescriptionEntry()
        {
            // With A.L.P.I. turned off, the tile skips the SSN/A.L.P.I. choice and goes straight
            // to the prescription entry.
            Stato.Struttura("150901").abilitazioni["alpi"] = false;
            Accedi();
            Attendi("Prenotazione |");
            Assert.DoesNotContain("sia SSN che ALPI", Phone.Screen);
            Phone.Do("tap Prenotazione |");
            Attendi("Stai iniziando");
            Assert.DoesNotContain("A.L.P.I.", Phone.Screen);
        }

        [Fact]
        public void UnknownCodeShowsTheBackendErrorAndAnEmptyCodeCannotBeSent()
        {
            ApriImpegnativa("Rossi Mario");
            Phone.Do("type \"Secondo codice impegnativa\" 9999999999");
            Phone.Do("tap INVIA");
            Attendi("Impegnativa non trovata");
            Phone.Answer("ok");
            Assert.False(Stato.Data.accounts[0].prenotazioneSospesa);

            // An empty first code makes INVIA disappear from the text returned after typing.
            Assert.DoesNotContain("INVIA", Phone.Do("type \"Primo codice impegnativa\" "));
        }

        [Fact]
        public void CitizenshipIsAskedForAndTheBookingCancelled()
        {
            ApriImpegnativa("Rossi Giulia");
            // This contact lacks required personal data, so the app asks for citizenship first,
            // and the answer is saved on the account's first contact.
            Attendi("integrare l'anagrafica");
            Phone.Answer("ok");
            Attendi("Francia");
            Phone.Do("tap " + Numeri("> Francia").Last());
            Attendi("Confermi?");
            Phone.Answer("si");
            Attendi("avvenuta correttamente");
            Phone.Answer("ok");
            Assert.Equal("Francia", Stato.Data.accounts[0].contatti[0]["cittadinanza"]?.ToString());

            // The last line beginning with the glyph button opens the scanner. Typing into its
            // field and tapping Scan fills the second code entry.
            Phone.Do("tap " + Numeri("> [glyph").Last());
            Attendi("Scan");
            Phone.Do("type 1 1000000003");
            Phone.Do("tap Scan");
            Attendi("Entry 'Secondo codice impegnativa' = \"1000000003\"");
            Phone.Do("tap INVIA");
            Attendi("Avanti");
            Phone.Do("tap Avanti");
            Attendi("Prossima Disponibilità");
            // Reaching the availability step leaves a pending booking. Cancelling it clears the
            // flag and stores nothing.
            Assert.True(Stato.Data.accounts[0].prenotazioneSospesa);
            Phone.Do("tap Annulla");
            Attendi("Vuoi annullare");
            Phone.Answer("si");
            Attendi("annullata");
            Phone.Answer("ok");
            Attendi("Appuntamenti |");

            Assert.False(Stato.Data.accounts[0].prenotazioneSospesa);
            Assert.DoesNotContain(Stato.Data.appuntamenti, p => p.nre == "1500A1000000003");
        }

        // Logs in, opens the Prenota tile, chooses SSN and picks the contact.
        private void ApriImpegnativa(string contatto)
        {
            Accedi();
            Attendi("Prenotazione |");
            Phone.Do("tap Prenotazione |");
            Attendi("A.L.P.I.");
            Phone.Do("tap SSN");
            Attendi("Stai iniziando");
            Phone.Do("tap " + contatto);
        }

        /// <summary>
        /// Invariant culture keeps "/" and ":" as the separators on any machine culture, matching
        /// the times the app shows and the backend stores.
        /// </summary>
        private static string Quando(DateTime t) => t.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);

        // The numbers of the screen's lines that start with the text.
        private static string[] Numeri(string testo) =>
            Regex.Matches(Phone.Screen, @"^\[(\d+)\] " + Regex.Escape(testo), RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
    }
}
