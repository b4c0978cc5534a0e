/*
 * Registration and recovery tests: a three-step sign-up followed by a login, a refused first step
 * with its field errors, the username sent by e-mail only once a preferred facility is stored on
 * the phone, and a password reset by the e-mailed PIN, right and wrong. ChiediDaLogin is shared by
 * the recovery tests. It waits for Accedi, so the login page must be reachable when it is called.
 */
using System;
using System.Linq;
using Platform;
using Xunit;

namespace AlleLin.Tests
{
    public class CredenzialiTest : AppTest
    {
        private static void ApriRegistrazione()
        {
            // Avvia without primoAvvio records an earlier launch, so no slides come first.
            Avvia();
            Attendi("Registrati");
            Phone.Do("tap Registrati");
            Attendi("Ripeti email");
        }

        [Fact]
        public void APersonRegistersInThreeStepsThenLogsIn()
        {
            ApriRegistrazione();
            Phone.Do("type Username laura.b");
            Phone.Do("type Password Segreta12");
            Phone.Do("type \"Ripeti password\" Segreta12");
            Phone.Do("type Email laura.bianchi@example.it");
            Phone.Do("type \"Ripeti email\" laura.bianchi@example.it");
            Phone.Do("tap Avanti");
            Attendi("Codice tessera sanitaria");
            // Sent empty, the step is refused; the fields the codes fill lose their errors.
            Phone.Do("tap Avanti");
            Attendi("Inserisci il nome");

            Phone.Do("tap Scansiona");
            Attendi("type the code the camera sees");
            Phone.Do("type 1 BNCLRA90C52F205S");
            // The scanner view reports the typed text only while scanning and analysing; waiting
            // for its placeholder first makes sure it is shown.
            Phone.Do("tap Scan");
            Attendi("Codice tessera sanitaria");
            Phone.Do("type \"Codice tessera sanitaria\" 24680");
            // Once both codes are in, the app asks to confirm the person the check found before
            // filling the fields.
            Attendi("Il Sistema TS conosce Laura Bianchi");
            Phone.Answer("si");
            Attendi("Dati compilati dal codice fiscale");
            // The birth date is expected filled from the fiscal code, and the name error from the
            // empty submit is gone.
            Assert.Contains("Entry 'Data di nascita (aaaa-mm-gg)' = \"1990-03-12\"", Phone.Screen);
            Assert.DoesNotContain("Inserisci il nome", Phone.Screen);
            Phone.Do("tap Avanti");

            Attendi("Stato civile");
            Phone.Do("pick Cittadinanza Italia");
            Phone.Do("pick Provincia Milano");
            Attendi("Sesto San Giovanni");
            Phone.Do("pick Comune Sesto San Giovanni");
            Phone.Do("type Indirizzo Via Roma 1");
            Phone.Do("pick \"Stato civile\" Celibe/Nubile");
            Phone.Do("type Cellulare 3331234567");
            Phone.Do("pick Struttura Ospedale San Bernardo di Valfiorita");
            // This ticks the step's check box before Registrati is tapped.
            Phone.Do("tap CheckBox");
            Phone.Do("tap Registrati");
            Attendi("Registrazione completata");

            Phone.Do("tap Torna");
            Attendi("Accedi");
            Phone.Do("type Username laura.b");
            Phone.Do("type Password Segreta12");
            Phone.Do("tap Accedi");
            Attendi("Prenotazione");
            var utente = Stato.Data.accounts.Find(a => a.username == "laura.b").utente;
            // The backend is expected to store the picked town as 015209 and the picked hospital
            // as preferred facility 150901.
            Assert.Equal("015209", utente["codIstatComuneResidenza"].ToString());
            Assert.Equal("150901", utente["strutturaPreferita"].ToString());
        }

        [Fact]
        public void ARefusedStepShowsTheFieldErrorsAndStaysOnTheStep()
        {
            ApriRegistrazione();
            // Avanti with every field empty shows at least the username and e-mail errors.
            Phone.Do("tap Avanti");
            Attendi("Lo username deve avere");
            Assert.Contains("Indirizzo email non valido", Phone.Screen);

            Phone.Do("type Username mario.rossi");
            Phone.Do("type Password Segreta12");
            Phone.Do("type \"Ripeti password\" Segreta12");
            Phone.Do("type Email nuovo@example.it");
            Phone.Do("type \"Ripeti email\" altro@example.it");
            Phone.Do("tap Avanti");
            Attendi("Username già in uso");
            Assert.Contains("Le mail inserite non corrispondono", Phone.Screen);
            // The second try replaces the earlier errors: the invalid-e-mail error is gone while
            // the new ones show, and step 1 stays InProgress.
            Assert.DoesNotContain("Indirizzo email non valido", Phone.Screen);
            Assert.Contains("1. Account: InProgress", Phone.Screen);
        }

        /// <summary>
        /// This opens the forgotten-credentials page from login and taps Password only for a
        /// password request; otherwise the username request is sent.
        /// </summary>
        private static void ChiediDaLogin(string cosa)
        {
            Attendi("Accedi");
            Phone.Do("tap dimenticata");
            Attendi("Ho dimenticato");
            if (cosa == "Password") Phone.Do("tap Password");
            Phone.Do("type Email mario.rossi@example.it");
            Phone.Do("tap Invia");
        }

        [Fact]
        public void TheUsernameIsSentByEMailOnlyWithAStoredPreferredFacility()
        {
            // Before the first log-in no preferred facility is stored; then a log-out and a new
            // start, whose route load empties the storage, keep it.
            Avvia();
            ChiediDaLogin("Username");
            Attendi("Errore nella lettura della struttura preferita");
            Phone.Answer("1");
            // This goes back to the login page, which the log-in below needs.
            Phone.Do("back");

            Phone.Do("type Username mario.rossi");
            Phone.Do("type Password Password1!");
            Phone.Do("tap Accedi");
            Attendi("Prenotazione");
            Phone.Do("tap Menu");
            Phone.Do("tap LOGOUT");
            Avvia();
            ChiediDaLogin("Username");
            Attendi("Ti abbiamo inviato un'email con il tuo username");
            Phone.Answer("1");
        }

        [Fact]
        public void ThePinOfTheEMailLetsChooseAPasswordThatLogsIn()
        {
            Avvia();
            ChiediDaLogin("Password");
            Attendi("PIN per scegliere una nuova password");
            Phone.Answer("1");
            Attendi("Inserisci pin");
            Assert.Contains("Entry 'Email' = \"mario.rossi@example.it\"", Phone.Screen);
            // The PIN is read from the backend account, standing in for the e-mail that carries
            // it.
            Phone.Do("type \"Inserisci pin\" " + Stato.Data.accounts.Find(a => a.username == "mario.rossi").pin);
            Phone.Do("tap CONFERMA");
            Attendi("Reinserisci nuova password");
            Phone.Do("type \"Inserisci Password\" Nuova2024x");
            Phone.Do("type \"Reinserisci nuova password\" Nuova2024x");
            Phone.Do("tap CONFERMA");
            Attendi("Password modificata");
            Phone.Answer("1");
            Attendi("Ho dimenticato");
            Phone.Do("back");

            Phone.Do("type Username mario.rossi");
            Phone.Do("type Password Nuova2024x");
            Phone.Do("tap Accedi");
            Attendi("Prenotazione");
        }

        [Fact]
        public void AWrongPinDoesNotLetChooseThePassword()
        {
            Avvia();
            ChiediDaLogin("Password");
            Attendi("PIN per scegliere una nuova password");
            Phone.Answer("1");
            Attendi("Inserisci pin");
            Phone.Do("type \"Inserisci pin\" 000000");
            Phone.Do("tap CONFERMA");
            Attendi("PIN non valido o scaduto");
            Phone.Answer("1");
            Assert.DoesNotContain("Reinserisci nuova password", Phone.Screen);
            // The backend still marks the PIN as unverified, so no new password can be set.
            Assert.False(Stato.Data.accounts.Find(a => a.username == "mario.rossi").pinVerificato);
        }
    }
}
