/*
 * Tests the facility chooser and the bookable-services list: switching facility, a facility with
 * its own login, a switch that fails, and listings by facility or provider. Each test may first
 * change the shared state in Stato, then logs in and navigates by tapping visible text. Most tests
 * finish by reading the account's preferred facility back through Preferita, to confirm whether
 * the choice was saved or put back.
 */
using AlleLin.Views.ListaStrutture;
using Platform;
using Xunit;

namespace AlleLin.Tests
{
    public class StruttureTest : AppTest
    {
        /// <summary>
        /// Looks the account up again on every read, so assertions see the value the app wrote
        /// during navigation.
        /// </summary>
        private string Preferita => Stato.Data.accounts.Find(a => a.username == "mario.rossi").utente["strutturaPreferita"].ToString();

        /// <summary>
        /// Shared path into the chooser: log in, wait for the home tile, then open the chooser from
        /// the menu and wait until Policlinico is listed.
        /// </summary>
        private static void ApriStrutture()
        {
            Accedi();
            Attendi("Prenotazione");
            Phone.Do("tap Menu");
            Phone.Do("tap Scegli struttura");
            Attendi("Policlinico");
        }

        [Fact]
        public void ChoosingAnotherFacilityShowsItsHome()
        {
            ApriStrutture();
            Assert.Contains("Ospedale San Bernardo di Valfiorita | Struttura attuale", Phone.Screen);
            Assert.Contains("Casa di Cura Villa Serena di Roccalta | Struttura in manutenzione", Phone.Screen);

            // The facility under maintenance cannot be chosen, so the chooser page stays open.
            Phone.Do("tap Roccalta");
            Assert.IsType<ListaStrutturePage>(Phone.CurrentPage);
            Phone.Do("tap Policlinico");
            Attendi("Prenotazione");

            Assert.Contains("AOU Policlinico Santa Lucia di Porto Ardesio", Phone.Screen);
            Assert.DoesNotContain("sia SSN che ALPI", Phone.Screen);
            // Choosing Policlinico stores 150904 as the preference.
            Assert.Equal("150904", Preferita);
        }

        [Fact]
        public void FacilityWithItsOwnLoginOpensItsPopupAndClosingItRevertsTheChoice()
        {
            ApriStrutture();
            Phone.Do("tap Collina");
            Attendi("Password accesso ASL");
            // Backing out of the login popup must leave the preference at the previous value,
            // 150901.
            Phone.Do("back");
            Attendi("Struttura attuale");
            Assert.Equal("150901", Preferita);

            Phone.Do("tap Collina");
            Attendi("Password accesso ASL");
            Phone.Do("type 1 MRSS80");
            Phone.Do("type 2 Asl-2024");
            Phone.Do("tap ACCEDI");
            Attendi("Prenotazione");
            Assert.Contains("ASL Collina Verde", Phone.Screen);
            // Only a successful login commits the new facility, 150902.
            Assert.Equal("150902", Preferita);
        }

        [Fact]
        public void FailedSecondLoginPutsTheOldFacilityBack()
        {
            // Turning off the service flag for 150904 makes the switch fail. The maintenance
            // message appears again after answering no, and after ok the chooser stays open with
            // 150901 kept.
            Stato.Struttura("150904").abilitazioni["servizioIsEnable"] = false;
            ApriStrutture();
            Phone.Do("tap Policlinico");
            Attendi("La struttura scelta è in manutenzione");
            Phone.Answer("no");
            Attendi("La struttura scelta è in manutenzione");
            Phone.Answer("ok");

            Assert.IsType<ListaStrutturePage>(Phone.CurrentPage);
            Assert.Equal("150901", Preferita);
        }

        [Fact]
        public void BookableServicesListTheFacilityServices()
        {
            Accedi();
            Attendi("Prenotazione");
            Phone.Do("tap Menu");
            Phone.Do("tap Prestazioni prenotabili");
            Attendi("Prestazioni Prenotabili");

            // Every service configured for 150901 must appear on screen, each prefixed by "> ".
            foreach (string prestazione in Stato.Struttura("150901").prestazioni)
                Assert.Contains("> " + prestazione, Phone.Screen);
        }

        [Fact]
        public void BookableServicesOfPugliaInternaGoThroughTheProviders()
        {
            // With 150903 as the preference, a provider must be picked first, and only that
            // provider's services are listed, so Visita cardiologica must be absent.
            Stato.Data.accounts.Find(a => a.username == "mario.rossi").utente["strutturaPreferita"] = "150903";
            Accedi();
            Attendi("Prenotazione");
            Phone.Do("tap Menu");
            Phone.Do("tap Prestazioni prenotabili");
            Attendi("Ospedale civile di Welsano");
            Phone.Do("tap Ospedale civile di Welsano");
            Attendi("Prestazioni Prenotabili");

            Assert.Contains("> Ecografia addome completo", Phone.Screen);
            Assert.Contains("> RX torace", Phone.Screen);
            Assert.DoesNotContain("Visita cardiologica", Phone.Screen);
        }
    }
}
