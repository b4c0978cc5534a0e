/*
 * Checks that, with screening enabled for the preferred facility, the booking tile leads past the
 * facility's own login to the screening campaigns available to a contact. The preferred facility
 * is written into the shared state before Accedi, so the app starts with it, and each step waits
 * for screen text before tapping.
 */
using System;
using Platform;
using Xunit;

namespace AlleLin.Tests
{
    public class ScreeningTest : AppTest
    {
        /// <summary>
        /// Waits up to 20 seconds and puts the whole screen text into the failure message, so a
        /// mismatch shows what was actually displayed.
        /// </summary>
        static void Vedi(string testo) => Assert.True(Phone.WaitForText(testo, TimeSpan.FromSeconds(20)), "not on the screen: " + testo + "\n" + Phone.Screen);

        [Fact]
        public void WithScreeningOnTheBookingTileShowsTheContactsCampaigns()
        {
            // Mario's preferred facility is the ASL, with screening on and no A.L.P.I.: the Prenotazione
            // tile opens the screening tabs after the facility's own login.
            Stato.Data.accounts[0].utente["strutturaPreferita"] = "150902";
            Accedi();
            Attendi("ACCESSO PER SERVIZI ASL");
            Phone.Do("type 1 MRSS80");
            Phone.Do("type 2 Asl-2024");
            Phone.Do("tap Accedi");
            Attendi("effettuato");
            Phone.Answer("ok");
            Vedi("Prenotazione |");
            Phone.Do("tap Prenotazione");
            Vedi("Impegnativa*  [3] Screening");
            Phone.Do("tap Screening");
            Phone.Do("tap Rossi Mario");

            Vedi("Campagne di screening a cui Mario Rossi può aderire");
            Assert.Contains("SCR-RCV | Prestazione | Valutazione del rischio cardiovascolare", Phone.Screen);
            Assert.DoesNotContain("SCR-MAM", Phone.Screen);
            Phone.Do("tap SCR-RCV");
            // After tapping a campaign, its title is expected directly above the list heading,
            // matched as newline-joined screen text.
            Vedi("Valutazione del rischio cardiovascolare\nCampagne di screening a cui Mario Rossi può aderire");
            Phone.Answer("ok");
        }
    }
}
