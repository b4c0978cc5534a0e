/*
 * Books a visit in private practice through the simulated phone. From the home page's booking tile
 * it chooses A.L.P.I., a doctor, the cardiology visit and a free date in the calendar. It then
 * checks the booking in Stato.Data and on the appointments page. Rows are tapped by the number
 * each line carries in the screen dump.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using AlleLin.ViewModels.Appuntamenti.WebHospital;
using Platform;
using Xunit;

namespace AlleLin.Tests
{
    public class PrenotazioneAlpiTest : AppTest
    {
        static void Vedi(string testo) => Assert.True(Phone.WaitForText(testo, TimeSpan.FromSeconds(20)), "not on the screen: " + testo + "\n" + Phone.Screen);

        // A list row shows as the row, then its tappable content: the tap goes to the content (the last match, or the first).
        static void Tocca(string inizio, bool primo = false)
        {
            // The start text is used as a regex, so callers escape "|" themselves. When no line
            // matches, First or Last throws.
            var righe = Regex.Matches(Phone.Screen, @"^\[(\d+)\] > " + inizio, RegexOptions.Multiline);
            Phone.Do("tap " + (primo ? righe.First() : righe.Last()).Groups[1].Value);
        }

        // From the home page's Prenota tile and its SSN/A.L.P.I. choice: doctor Bianchi, his cardiology visit, then his first
        // free date (in the next month when this one has none left).
        static void ScegliMedicoEData()
        {
            ApriCalendarioBianchi();
            // Only one month is skipped, so the test needs a free date in the current month or the
            // next one.
            if (Phone.Screen.Contains("NESSUNA PRESTAZIONE DISPONIBILE PER IL MESE CORRENTE")) Phone.Do("tap >");
            Vedi("Bianchi Luca | Studio 3");
            Tocca(@"Bianchi Luca \| Studio 3", true);
            Vedi("Prenota per:");
        }

        static void ApriCalendarioBianchi()
        {
            Accedi();
            Vedi("Prenotazione");
            Phone.Do("tap Prenotazione");
            Vedi("A.L.P.I.");
            Phone.Do("tap A.L.P.I.");
            Vedi("Bianchi Luca");
            Tocca("Bianchi Luca");
            Vedi("89.7A.3 Visita cardiologica");
            Tocca(".*89.7A.3 Visita cardiologica");
            Vedi("(Ordina)");
        }

        [Fact]
        public void SortingAMonthWithNoSlotsKeepsItsNotice()
        {
            ApriCalendarioBianchi();
            // Advances at most twelve months until one shows the no-slot notice. WaitIdle lets the
            // screen settle before the loop checks it again.
            for (int mese = 0; mese < 12 && !Phone.Screen.Contains("NESSUNA PRESTAZIONE DISPONIBILE PER IL MESE CORRENTE"); mese++)
            {
                Phone.Do("tap >");
                Phone.WaitIdle();
            }
            Phone.Do("tap Ordina");
            Phone.Do("tap Importo crescente");
            Vedi("NESSUNA PRESTAZIONE DISPONIBILE PER IL MESE CORRENTE");
        }

        [Fact]
        public void AnAlpiVisitIsBookedByDoctorAndDate()
        {
            ScegliMedicoEData();
            // The agenda's first free slot is the one the booking is expected to take. Its
            // dd/MM/yyyy HH:mm form is compared with the stored time.
            var slot = Stato.Data.alpi.agende.Single(a => a.id == "ALPI-1").Liberi.First();
            Tocca("Rossi Mario");
            Phone.Do("tap Conferma");
            Phone.Answer("si");
            Vedi("Visita in libera professione prenotata");
            Phone.Answer("ok");

            // Bookings in private practice are stored with tipo "L", and exactly one must exist.
            var p = Stato.Data.appuntamenti.Single(x => x.tipo == "L");
            Assert.Equal(("RSSMRA80A01H501U", "ALPI-1", slot.ToString("dd/MM/yyyy HH:mm")), (p.codiceFiscale, p.appuntamenti.Single().agenda, p.appuntamenti.Single().quando));
            Vedi("Appuntamenti");
            Phone.Do("tap Appuntamenti");
            Vedi("Mario");
            Phone.Do("tap Mario");
            // Polls until the appointments page's view model lists an item whose agenda prefix
            // plus unique code equals the booking's.
            Assert.True(Phone.WaitFor(() => (Phone.CurrentPage.BindingContext as AppuntamentiViewModelWebHospital)?.ListaImpegnativa?
                .Any(i => i.PrefissoAgendaRiferimento + i.CodiceUnivoco == p.PrefissoAgendaRiferimento + p.CodiceUnivoco) == true, TimeSpan.FromSeconds(20)));
        }

        [Fact]
        public void ConfirmingWithoutAChosenContactIsStopped()
        {
            ScegliMedicoEData();
            Phone.Do("tap Conferma");

            Vedi("Selezionare prima il contatto per cui prenotare");
            Phone.Answer("ok");
            // Without a chosen contact, no tipo "L" booking is written.
            Assert.DoesNotContain(Stato.Data.appuntamenti, x => x.tipo == "L");
        }
    }
}
