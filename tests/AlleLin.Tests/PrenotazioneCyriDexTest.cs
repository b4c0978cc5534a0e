/*
 * Books with a prescription at the facility whose booking flow is number 4. The two prescription
 * codes are typed for the default patient, then the app's department, slot and confirmation steps
 * are followed. Checks cover the stored booking and its listing on the appointments page. They
 * also cover cases where the app refuses the prescription and returns to the entry page with no
 * pending booking.
 */
using System;
using System.Linq;
using AlleLin.ViewModels.Appuntamenti.FennoDex;
using Platform;
using Xunit;

namespace AlleLin.Tests
{
    public class PrenotazioneCyriDexTest : AppTest
    {
        static void Vedi(string testo) => Assert.True(Phone.WaitForText(testo, TimeSpan.FromSeconds(20)), "not on the screen: " + testo + "\n" + Phone.Screen);

        // Mario, preferred facility the CyriDex one (flussoPrenotazione 4), sends the two codes of a prescription.
        void InviaImpegnativa(string secondoCodice, string primoCodice = "1500D")
        {
            // The first backend account gets this facility as its preferred one before logging in,
            // so the app opens this booking flow.
            Stato.Data.accounts[0].utente["strutturaPreferita"] = "150904";
            Accedi();
            Vedi("Prenotazione");
            Phone.Do("tap Prenotazione");
            Vedi("Rossi Mario");
            Phone.Do("tap Rossi Mario");
            Phone.Do("type \"Primo codice impegnativa\" " + primoCodice);
            Phone.Do("type \"Secondo codice impegnativa\" " + secondoCodice);
            Phone.Do("tap INVIA");
        }

        [Fact]
        public void CyriDexBookingAfterChoosingTheDepartment()
        {
            // The stored prescription number joins the two codes: "1500D" and "4000000001" give
            // "1500D4000000001", which is looked up below.
            InviaImpegnativa("4000000001");
            // Waits for any alert, whatever its text.
            Assert.True(Phone.WaitFor(() => Phone.PendingAlert != null, TimeSpan.FromSeconds(20)));
            Phone.Answer("ok");   // the cardiology visit is given by two departments
            Vedi("Clicca per selezionare");
            // Avanti only appears once a department has been chosen.
            Assert.DoesNotContain("Avanti", Phone.Screen);

            Phone.Do("tap Clicca per selezionare");
            Vedi("Ambulatorio scompenso");
            Phone.Do("tap Ambulatorio scompenso");
            Vedi("Avanti");
            Phone.Do("tap Avanti");
            Vedi("Prossima Disponibilità");
            Phone.Do("tap Prenota");
            Phone.Answer("si");
            Vedi("confermata per Mario Rossi");
            Phone.Answer("ok");

            var p = Stato.Data.appuntamenti.Single(x => x.nre == "1500D4000000001");
            // Sorting makes the check independent of the order the two agendas were saved in.
            Assert.Equal(new[] { "CX-CARD-2", "CX-ECG" }, p.appuntamenti.Select(a => a.agenda).OrderBy(a => a));
            Vedi("Appuntamenti");
            Phone.Do("tap Appuntamenti");
            Vedi("Mario");
            Phone.Do("tap Mario");
            Assert.True(Phone.WaitFor(() => (Phone.CurrentPage.BindingContext as AppuntamentiViewModelCyriDex)?.ListaImpegnativa?.Any(i => i.nre == p.nre) == true, TimeSpan.FromSeconds(20)));
        }

        // Neither service of this prescription is given here: the pending booking is cancelled and
        // the user is back on the entry, not on an empty list of services.
        [Fact]
        public void APrescriptionWithNothingBookableHereGoesBackToTheEntry()
        {
            InviaImpegnativa("2000000001", "1500B");
            Vedi("non sono disponibili");
            Phone.Answer("ok");
            Vedi("annullata");
            Phone.Answer("ok");

            // The screen dump names the entry page, and no booking is left pending.
            Assert.Contains("[InserimentoImpegnativa]", Phone.Screen);
            Assert.False(Stato.Data.accounts[0].prenotazioneSospesa);
        }

        [Fact]
        public void APrescriptionOfAnotherPatientIsRefused()
        {
            InviaImpegnativa("4000000002");
            Vedi("non è intestata a Mario Rossi");
            Phone.Answer("ok");

            Assert.Contains("[InserimentoImpegnativa]", Phone.Screen);
            Assert.False(Stato.Data.accounts[0].prenotazioneSospesa);
            // Nothing is stored under that prescription number.
            Assert.DoesNotContain(Stato.Data.appuntamenti, x => x.nre == "1500D4000000002");
        }
    }
}
