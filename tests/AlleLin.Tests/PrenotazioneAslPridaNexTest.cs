/*
 * Runs end-to-end tests of prescription booking through two kinds of facility. Each test sets
 * Mario's preferred facility in the backend state, logs in, and sends the two prescription codes.
 * It then drives the screens by their visible text, answers the alerts, and checks what the
 * backend stored. For successful bookings it also checks the list on the appointments page.
 */
using System;
using System.Linq;
using AlleLin.ViewModels.Appuntamenti;
using AlleLin.ViewModels.Appuntamenti.ASL;
using AlleLin.ViewModels.Appuntamenti.PridaNex;
using Platform;
using Xunit;

namespace AlleLin.Tests
{
    public class PrenotazioneAslPridaNexTest : AppTest
    {
        [Fact]
        public void AslRefusedFirstAvailabilityIsBookedAtTheNextDateOfAnotherSite()
        {
            // Facility 150902 leads to the ASL screens; facility 150903 leads to the PridaNex
            // proposals.
            InviaImpegnativa("150902", "1500B", "2000000001");
            Attendi("Rifiuta Prima Disponibilità");
            Phone.Do("tap Rifiuta");
            Attendi("Strutture Proposte");
            Phone.Do("tap Borgo Fiorito");
            Attendi("Prossima Disponibilità");
            Phone.Do("tap Prossima Disponibilità");
            Conferma();

            // Bookings are keyed by both codes joined together, so "1500B" plus "2000000001" gives
            // "1500B2000000001".
            var p = Stato.Data.appuntamenti.Single(x => x.nre == "1500B2000000001");
            // The ultrasound moved from its first slot there (+4) to the next (+6); the X-ray has no later one (+5).
            Assert.Equal(new[] { "ASL-ECO-2 " + Giorno(6) + " 15:00", "ASL-RX-2 " + Giorno(5) + " 09:00" }, p.appuntamenti.Select(a => a.agenda + " " + a.quando));
            Assert.Contains("1500B2000000001", Elencate<AppuntamentiViewModelAsl>(v => v.ListaImpegnativa.Select(i => i.nre)));
        }

        [Fact]
        public void PridaNexConfirmedProposalIsBooked()
        {
            InviaImpegnativa("150903", "1500C", "3000000001");
            Attendi("Proposte presunte");
            Phone.Do("tap Seleziona");
            Attendi("Offerta Effettiva");
            Conferma();

            var p = Stato.Data.appuntamenti.Single(x => x.nre == "1500C3000000001");
            // The earliest proposal is the cardiology visit at Valle Scura; the actual offer of its sub-ambulatory has only that.
            Assert.Equal(new[] { "PX-CARD-2 " + Giorno(4) + " 16:00" }, p.appuntamenti.Select(a => a.agenda + " " + a.quando));
            Assert.Contains("1500C3000000001", Elencate<AppuntamentiViewModelPridaNex>(v => v.ListaImpegnativa.Select(i => i.nre)));
        }

        [Theory]
        [InlineData("150902", "1500B", "2000000002", "non trovata")]
        [InlineData("150903", "1500C", "3000000002", "non è intestata a Mario Rossi")]
        public void RefusedPrescriptionStaysOnTheCodes(string struttura, string primo, string secondo, string motivo)
        {
            InviaImpegnativa(struttura, primo, secondo);
            Rispondi(motivo, "ok");

            Assert.Contains("Secondo codice impegnativa", Phone.Screen);
            Assert.False(Stato.Data.accounts[0].prenotazioneSospesa);
            Assert.DoesNotContain(Stato.Data.appuntamenti, x => x.nre == primo + secondo);
        }

        // Mario logs in with the facility as his preferred one (his ASL account shares the app password, so no
        // second login is asked) and sends the prescription's codes for himself.
        private void InviaImpegnativa(string struttura, string primo, string secondo)
        {
            // This changes the backend's state directly, so it must happen before Accedi starts
            // the app and logs in.
            var mario = Stato.Data.accounts[0];
            mario.utente["strutturaPreferita"] = struttura;
            mario.credenzialiStruttura["150902"].password = "Password1!";
            Accedi();
            Attendi("Prenotazione |");
            Phone.Do("tap Prenotazione");
            Attendi("Secondo codice impegnativa");
            // Picks Mario as the patient before the codes are typed.
            Phone.Do("tap Rossi Mario");
            Phone.Do("type \"Primo codice impegnativa\" " + primo);
            Phone.Do("type \"Secondo codice impegnativa\" " + secondo);
            Phone.Do("tap INVIA");
        }

        private static void Conferma()
        {
            // Booking raises two alerts in order: first the data check, answered "si", then the
            // confirmation, answered "ok".
            Phone.Do("tap Prenota");
            Rispondi("Controlla i dati dell'impegnativa", "si");
            Rispondi("confermata", "ok");
        }

        // Waits for the alert with that text and answers it.
        private static void Rispondi(string testo, string risposta)
        {
            // If no matching alert appears within 20 seconds, the test fails and shows the current
            // screen.
            Assert.True(Phone.WaitFor(() => Phone.PendingAlert?.Message.Contains(testo) == true, TimeSpan.FromSeconds(20)), Phone.Screen);
            Phone.Answer(risposta);
        }

        // The bookings the appointments page lists for Mario.
        private static string[] Elencate<T>(Func<T, System.Collections.Generic.IEnumerable<string>> nre) where T : AppuntamentiViewModelBase
        {
            Attendi("Prenotazione |");
            Phone.Do("tap Appuntamenti");
            Attendi("Mario | Rossi");
            Phone.Do("tap Mario | Rossi");
            Attendi("Impegnative prenotate");
            // Reads the page's view model on the phone's UI thread and blocks until it returns.
            // The cast fails if the page is bound to a view model other than T.
            return Phone.InvokeAsync(() => nre((T)Phone.CurrentPage.BindingContext).ToArray()).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Formats today plus the given days as dd/MM/yyyy, the same form as the stored times
        /// compared above.
        /// </summary>
        private static string Giorno(int giorni) => DateTime.Today.AddDays(giorni).ToString("dd/MM/yyyy");
    }
}
