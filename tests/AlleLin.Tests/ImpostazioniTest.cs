/*
 * Drives the settings page and the pages reached from it through the simulated phone. Each test
 * waits for screen text before every tap and then checks the result on the screen, in the backend
 * data in Stato.Data or in the device's secure storage. Most tests log in and open settings
 * through the menu, and the "Cambia password" entry marks that page as shown. Links, browsers and
 * mails that leave the app are caught by redirecting Console.Out around the taps that cause them.
 */
using System;
using System.IO;
using Backend;
using Platform;
using Plugin.Fingerprint;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace AlleLin.Tests
{
    public class ImpostazioniTest : AppTest
    {
        private const string Home = "Aggiungi o modifica un contatto", Aiuto = "\uF64E";

        /// <summary>
        /// This looks the account up again on each use, so assertions see the backend's current
        /// copy after the app has changed it.
        /// </summary>
        private Account Mario => Stato.Data.accounts.Find(a => a.username == "mario.rossi");

        /// <summary>
        /// This blocks on the async read so tests can compare stored values directly. A key that
        /// has been removed reads as null, which the fingerprint test relies on.
        /// </summary>
        private static string Memoria(string chiave) => SecureStorage.GetAsync(chiave).GetAwaiter().GetResult();

        private static void ApriImpostazioni()
        {
            Attendi(Home);
            Phone.Do("tap Menu");
            Phone.Do("tap Impostazioni");
            Attendi("Cambia password");
        }

        // What the phone printed while the action ran (browser, mail composer, store).
        private static string Stampato(Action azione)
        {
            // The previous writer is kept so the finally block can restore it even when the action
            // throws. The synchronized wrapper serializes writes that come from other threads.
            // Only text printed before the action returns is captured; nothing here waits for
            // later output.
            TextWriter prima = Console.Out;
            var scritto = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(scritto));
            try { azione(); }
            finally { Console.SetOut(prima); }
            return scritto.ToString();
        }

        // Waits for an alert with this text and answers it.
        private static void Avviso(string testo, string risposta)
        {
            Assert.True(Phone.WaitForText(testo), Phone.Screen);
            Phone.Answer(risposta);
        }

        // Goes through the slides of the tutorial with AVANTI; the last one closes it.
        private void Sfoglia(string tutorial)
        {
            // Each slide's title must appear before AVANTI is tapped, so the slides are checked in
            // the order the backend lists them for that key.
            foreach (Slide slide in Stato.Data.tutorial[tutorial])
            {
                Attendi(slide.titolo);
                Phone.Do("tap AVANTI");
            }
        }

        [Fact]
        public void ChangingThePasswordRefusesAWrongOldOneThenOnlyTheNewOneLogsIn()
        {
            Accedi();
            ApriImpostazioni();
            Phone.Do("tap Cambia password");
            Attendi("Reinserisci nuova password");
            // The first attempt uses a wrong old password with a valid, matching new pair. The
            // alert must appear, and the backend must still accept the old password.
            Phone.Do("type \"Password vecchia\" Sbagliata1");
            Phone.Do("type \"Nuova Password\" Nuova1234");
            Phone.Do("type \"Reinserisci nuova password\" Nuova1234");
            Phone.Do("tap CONFERMA");
            Attendi("La password attuale non è corretta");
            Phone.Answer("OK");
            Assert.True(Mario.PasswordOk("Password1!"));

            // Only the old password is retyped here; the two new-password fields keep what was
            // typed above.
            Phone.Do("type \"Password vecchia\" Password1!");
            Phone.Do("tap CONFERMA");
            Attendi("Password modificata correttamente");
            Phone.Answer("OK");
            Attendi("Cambia password");
            Assert.Equal("Nuova1234", Memoria("password"));

            // Accedi with its defaults is expected to be rejected now. The new password is then
            // typed into the same login form.
            Accedi();
            Avviso("Username o password non corretti", "ok");
            Phone.Do("type Password Nuova1234");
            Phone.Do("tap Accedi");
            Attendi(Home);
        }

        [Fact]
        public void FingerprintLoginTurnedOnLogsInAtTheNextStartAndTurnedOffIsForgotten()
        {
            Accedi();
            ApriImpostazioni();
            // Tapping the switch shown as "[off]" starts enrolment, and the simulated fingerprint
            // prompt is answered with the recognised result.
            Phone.Do("tap [off]");
            Attendi(CrossFingerprint.Recognised);
            Phone.Answer(CrossFingerprint.Recognised);
            Attendi("Impronta registrata correttamente");
            Phone.Answer("Ok");
            Assert.Equal("Abilitato", Memoria("SmartLogin"));

            // Restarting with SmartLogin enabled brings up the fingerprint prompt instead of the
            // login form. Recognising the fingerprint reaches the home page that ApriImpostazioni
            // waits for.
            Avvia();
            Attendi(CrossFingerprint.Recognised);
            Phone.Answer(CrossFingerprint.Recognised);
            ApriImpostazioni();
            Phone.Do("tap [on]");
            Attendi("Accesso con impronta digitale disabilitato");
            Phone.Answer("Ok");
            // Turning the switch off removes the key rather than storing another value, so the key
            // reads as null.
            Assert.Null(Memoria("SmartLogin"));
        }

        [Fact]
        public void MyDataAreSentByEMailOnceConfirmed()
        {
            Accedi();
            ApriImpostazioni();
            Phone.Do("tap Ricevi i tuoi dati per email");
            Avviso("Vuoi ricevere per email i dati", "si");
            Avviso("Ti abbiamo inviato i tuoi dati all'indirizzo mario.rossi@example.it", "ok");
        }

        [Fact]
        public void TermsOpenInTheAppFaqAndVideoInTheBrowser()
        {
            Accedi();
            ApriImpostazioni();
            Phone.Do("tap Termini del servizio");
            // The terms open in an in-app web view at the address held in secure storage under
            // TerminiServizio; back then returns to settings.
            Attendi("WebView: " + Memoria("TerminiServizio"));
            Phone.Do("back");
            Attendi("Cambia password");

            // Both taps run inside one capture because FAQ and video leave the app, and each one
            // prints the address it would open.
            string aperti = Stampato(() =>
            {
                Phone.Do("tap FAQ");
                Phone.Do("tap Video tutorial");
            });
            Assert.Contains("would open: https://www.portale-prenotazioni.example/faq", aperti);
            Assert.Contains("would open: https://www.portale-prenotazioni.example/videotutorial", aperti);
        }

        [Fact]
        public void TheProfileOpensFromSettingsAndSavesItsChanges()
        {
            Accedi();
            ApriImpostazioni();
            Phone.Do("tap Modifica profilo");
            Attendi("RSSMRA80A01H501U");
            Phone.Do("tap Modifica");
            Attendi("Residenza e recapiti");
            // A mistyped e-mail is refused as typed.
            Phone.Do("type Email mario.rossi at example.it");
            Phone.Do("tap Salva");
            Attendi("Indirizzo email non valido");
            Assert.Contains("\"mario.rossi at example.it\"", Phone.Screen);
            Phone.Do("type Email mario.rossi@example.it");
            Phone.Do("type \"Numero cellulare\" 3470000001");
            Phone.Do("tap Salva");
            Attendi("Dati aggiornati correttamente");
            Attendi("Cambia password");
            Assert.Equal("3470000001", (string)Mario.utente["numeroCellulare"]);
        }

        [Fact]
        public void ContactUsComposesTheMailToSupportWithTheDevice()
        {
            Accedi();
            ApriImpostazioni();
            Phone.Do("tap Contattaci");
            Attendi("Contattaci per assistenza");
            Phone.Do("type \"Scrivi qui il messaggio\" Non riesco a pagare");

            string posta = Stampato(() => Phone.Do("tap Invia"));
            Assert.Contains("To: assistenza@helpdesk.example", posta);
            Assert.Contains("Subject: Richiesta di assistenza da app", posta);
            Assert.Contains("Non riesco a pagare", posta);
            Assert.Contains(DeviceInfo.Model, posta);
        }

        [Fact]
        public void AboutShowsTheAppVersionAndTheDevice()
        {
            Accedi();
            ApriImpostazioni();
            Phone.Do("tap Info");
            Attendi("Versione app " + VersionTracking.CurrentVersion);
            Assert.Contains("Modello: " + DeviceInfo.Model, Phone.Screen);
        }

        [Fact]
        public void EachHelpButtonGoesThroughItsPageSlides()
        {
            Accedi();
            // Each pair is a home tile and the tutorial key its help button shows. The tile is
            // tapped by its text followed by " |".
            foreach (var (riquadro, tutorial) in new[] { ("Contatti", "contatti"), ("Pagamenti", "pagamento"), ("Appuntamenti", "appuntamenti"), ("Prenotazione", "prenotazione") })
            {
                Attendi(Home);
                Phone.Do("tap " + riquadro + " |");
                if (riquadro == "Prenotazione")
                {
                    // The facility has A.L.P.I.: the tile first asks which booking; the prescription page has the "?".
                    Attendi("SSN");
                    Phone.Do("tap SSN");
                }
                Attendi(Aiuto);
                Phone.Do("tap " + Aiuto);
                Sfoglia(tutorial);
                Phone.Do("back");
                // The Prenotazione tile added a choice page, so one more back is needed to reach
                // the home page the next round waits for.
                if (riquadro == "Prenotazione")
                    Phone.Do("back");
            }
            // After the tiles, the settings page's own help glyph shows the settings tutorial and
            // its Aiuto entry shows the welcome tutorial, and both return to settings.
            ApriImpostazioni();
            Phone.Do("tap " + Aiuto);
            Sfoglia("impostazioni");
            Attendi("Cambia password");
            Phone.Do("tap Aiuto");
            Sfoglia("benvenuto");
            Attendi("Cambia password");
        }

        [Fact]
        public void TheBellInTheTitleBarOpensTheNotifications()
        {
            Accedi();
            Attendi(Home);
            Phone.Do("tap \uF09A");
            Attendi("In allestimento");
        }
    }
}
