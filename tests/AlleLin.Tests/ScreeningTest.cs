using System;
using Platform;
using Xunit;

namespace AlleLin.Tests
{
    public class ScreeningTest : AppTest
    {
        static void Vedi(string testo) => Assert.True(Phone.WaitForText(testo, TimeSpan.FromSeconds(20)), "not on the screen: " + testo + "\n" + Phone.Screen);

        [Fact]
        public void WithScreeningOnSsnBookingShowsTheContactsCampaigns()
        {
            // The ASL with screening on, and A.L.P.I. too so that the Prenota tile offers the SSN choice,
            // without its own second login.
            Stato.Struttura("150902").loginStruttura = false;
            Stato.Struttura("150902").abilitazioni["alpi"] = true;
            Stato.Data.accounts[0].utente["strutturaPreferita"] = "150902";
            Accedi();
            Vedi("Prenotazione");
            Phone.Do("tap Prenotazione");
            Vedi("SSN");
            Phone.Do("tap SSN");
            Vedi("Impegnativa*  [3] Screening");
            Phone.Do("tap Screening");
            Phone.Do("tap Rossi Mario");

            Vedi("Campagne di screening a cui Mario Rossi può aderire");
            Assert.Contains("SCR-RCV | Prestazione | Valutazione del rischio cardiovascolare", Phone.Screen);
            Assert.DoesNotContain("SCR-MAM", Phone.Screen);
            Phone.Do("tap SCR-RCV");
            Vedi("Valutazione del rischio cardiovascolare\nCampagne di screening a cui Mario Rossi può aderire");
            Phone.Answer("ok");
        }
    }
}
