/*
 * Contacts tests, each logging in as the default user and opening the contacts page: the list
 * grouped by initial, adding a contact through the two-step form with fiscal-code checking,
 * editing a phone number, deleting a contact, and deleting the account with a wrong and then the
 * right password. Each test checks both the phone's screen and the backend account read through
 * the Mario property.
 */
using System.Linq;
using Backend;
using Platform;
using Xunit;

namespace AlleLin.Tests
{
    public class ContattiTest : AppTest
    {
        /// <summary>
        /// The account is searched for again on each access, so the property turns null once the
        /// account is deleted, which the last test asserts.
        /// </summary>
        private Account Mario => Stato.Data.accounts.Find(a => a.username == "mario.rossi");

        private static void ApriContatti()
        {
            Attendi("Aggiungi o modifica un contatto");
            Phone.Do("tap Contatti | Aggiungi o modifica un contatto");
            // The tests wait for this heading so they act only once the contacts page has loaded.
            Attendi("UTENTE PRINCIPALE");
        }

        [Fact]
        public void TheListGroupsContactsByInitialAndATapShowsTheDetails()
        {
            Accedi();
            ApriContatti();
            // The regex requires the R heading on its own line, directly followed by the contact's
            // row; the bracketed number may be any digits.
            Assert.Matches(@"CONTATTI\nR\n\[\d+\] > Rossi Giulia", Phone.Screen);

            Phone.Do("tap Rossi Giulia");
            Attendi("RSSGLI15E45H501D");
            Assert.Contains("2015-05-05", Phone.Screen);
        }

        [Fact]
        public void AnInvalidFiscalCodeShowsItsErrorAndAValidOneAddsTheContactUnderItsLetter()
        {
            Accedi();
            ApriContatti();
            Phone.Do("tap Aggiungi");
            Attendi("Dati anagrafici");
            Phone.Do("type \"Codice fiscale\" RSSMRA80A01H501X");
            Phone.Do("type \"Codice tessera sanitaria\" 24680");
            // The invalid code's error is expected as soon as the next field is filled, before any
            // Avanti.
            Attendi("Codice fiscale non valido");

            Phone.Do("type \"Codice fiscale\" BNCLRA90C52F205S");
            Attendi("Dati compilati automaticamente");
            Phone.Do("tap Avanti");
            Attendi("Residenza e recapiti");
            Phone.Do("pick Cittadinanza Italia");
            Phone.Do("pick Provincia Milano");
            // Waiting for a town of the province makes sure the town list has loaded before Comune
            // is picked.
            Attendi("Sesto San Giovanni");
            Phone.Do("pick Comune Milano");
            Phone.Do("type \"Indirizzo di residenza\" Via Torino 5");
            Phone.Do("pick \"Stato civile\" Coniugato/a");
            Phone.Do("type \"Numero cellulare\" 3471234567");
            Phone.Do("tap Salva");
            Attendi("aggiunto alla tua rubrica");
            Phone.Do("tap Fine");
            ApriContatti();

            // The new B heading appears before R, so the groups are ordered by initial.
            Assert.Matches(@"CONTATTI\nB\n\[\d+\] > Bianchi Laura\nR\n", Phone.Screen);
            Assert.Contains(Mario.contatti, c => (string)c["codiceFiscale"] == "BNCLRA90C52F205S" && (string)c["comuneResidenza"] == "Milano");
        }

        [Fact]
        public void EditingAContactsPhoneShowsTheNewNumber()
        {
            Accedi();
            ApriContatti();
            Phone.Do("tap Rossi Giulia");
            Attendi("RSSGLI15E45H501D");
            Phone.Do("tap Modifica");
            Attendi("Residenza e recapiti");
            Phone.Do("pick Cittadinanza Italia");
            Phone.Do("type \"Numero cellulare\" 3479999999");
            Phone.Do("tap Salva");
            Attendi("UTENTE PRINCIPALE");

            Phone.Do("tap Rossi Giulia");
            Attendi("3479999999");
            // Single() shows the account still has one contact, so the edit replaced the number
            // instead of adding a contact.
            Assert.Equal("3479999999", (string)Mario.contatti.Single()["numeroCellulare"]);
        }

        [Fact]
        public void DeletingAContactRemovesItFromTheList()
        {
            Accedi();
            ApriContatti();
            Phone.Do("tap Rossi Giulia");
            Attendi("RSSGLI15E45H501D");
            Phone.Do("tap Elimina");
            Attendi("ELIMINARE QUESTO CONTATTO");
            Phone.Answer("SI");
            Attendi("eliminato dai tuoi contatti");
            Phone.Answer("ok");
            ApriContatti();

            Assert.Contains("Nessun contatto", Phone.Screen);
            Assert.DoesNotContain("Giulia", Phone.Screen);
            Assert.Empty(Mario.contatti);
        }

        [Fact]
        public void DeletingTheAccountRefusesAWrongPasswordAndWithTheRightOneReturnsToLogin()
        {
            Accedi();
            ApriContatti();
            Phone.Do("tap Rossi Mario");
            Attendi("RSSMRA80A01H501U");
            Phone.Do("tap Elimina");
            Attendi("CONFERMA");
            Phone.Do("type Password Sbagliata1");
            Phone.Do("tap CONFERMA");
            Attendi("ELIMINARE L' UTENZA");
            // The confirmation comes before the password is checked; the wrong password is
            // reported only after SI.
            Phone.Answer("SI");
            Attendi("Password non corretta");
            Phone.Answer("ok");
            Assert.NotNull(Mario);

            Phone.Do("tap Elimina");
            Attendi("CONFERMA");
            Phone.Do("type Password Password1!");
            Phone.Do("tap CONFERMA");
            Attendi("ELIMINARE L' UTENZA");
            Phone.Answer("SI");
            Attendi("Il tuo account è stato eliminato");
            Phone.Answer("ok");
            // Reaching the page with Registrati shows the app left the logged-in screens after the
            // deletion.
            Attendi("Registrati");
            Assert.Null(Mario);
        }
    }
}
