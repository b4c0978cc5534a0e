/*
 * Checks the login flow through the simulated phone: which page each kind of account lands on and
 * what the backend records. Tests first adjust the backend data in Stato.Data or the secure
 * storage, then start or log in. They assert on the screen text, the current page type and the
 * account fields the app writes, such as the notification token, the preferred facility and the
 * accepted terms.
 */
using System;
using System.Linq;
using AlleLin.Models.StaticClass;
using AlleLin.Views.Forms;
using AlleLin.Views.ListaStrutture;
using Platform;
using Plugin.Fingerprint;
using Xamarin.Essentials;
using Xunit;

namespace AlleLin.Tests
{
    public class LoginTest : AppTest
    {
        /// <summary>
        /// This reads the backend's current copy on each call, so fields changed by the app are
        /// seen.
        /// </summary>
        private Backend.Account Account(string username) => Stato.Data.accounts.Find(a => a.username == username);

        [Fact]
        public void LoginShowsTheHomeOfThePreferredFacilityWithTheTilesItEnables()
        {
            // Turning off payments for the preferred facility before login makes its tile read as
            // not available, while the appointments tile stays enabled.
            Stato.Struttura("150901").abilitazioni["pagamentiIsEnable"] = false;
            Accedi();
            Attendi("Prenotazione");

            Assert.Contains("Ospedale San Bernardo di Valfiorita", Phone.Screen);
            Assert.Contains("Prenota per te e i tuoi contatti sia SSN che ALPI", Phone.Screen);
            Assert.Contains("Paga o consulta lo storico dei pagamenti | Non disponibile", Phone.Screen);
            Assert.DoesNotContain("Gestisci gli appuntamenti per te e i tuoi contatti | Non disponibile", Phone.Screen);
            // Login registers a notification token on the account, and the logout test below
            // expects it cleared to an empty string.
            Assert.False(string.IsNullOrEmpty(Account("mario.rossi").tokenNotifiche));
        }

        [Fact]
        public void WrongPasswordShowsTheErrorAndStaysOnLogin()
        {
            Accedi(password: "Password2!");
            Attendi("Username o password non corretti");
            Phone.Answer("ok");

            Assert.IsType<Login>(Phone.CurrentPage);
            // A failed login leaves no login token in secure storage.
            Assert.Null(SecureStorage.GetAsync("tokenLogin").Result);
        }

        [Fact]
        public void WithoutPreferredFacilityTheLoginAsksToChooseOneThenShowsItsHome()
        {
            Accedi("anna.verdi", "Anna2024!");
            Attendi("Scegli una struttura prima di accedere.");
            Phone.Answer("ok");
            Attendi("Non hai ancora scelto una struttura preferita.");
            Phone.Answer("ok");
            Attendi("Seleziona Struttura");
            Assert.IsType<ListaStrutturePage>(Phone.CurrentPage);

            Phone.Do("tap Policlinico");
            Attendi("Prenotazione");
            Assert.Contains("AOU Policlinico Santa Lucia di Porto Ardesio", Phone.Screen);
            // Picking a facility from the list stores its code as the account's preferred
            // facility.
            Assert.Equal("150904", Account("anna.verdi").utente["strutturaPreferita"].ToString());
            Assert.Equal("VRDNNA85T55F839P", DatiContatti.UtenzaPrincipale.codiceFiscale);
        }

        [Fact]
        public void SmartLoginSignsInWithTheStoredPasswordOnceTheFingerprintIsRecognised()
        {
            // Storing the flag and the credentials before Avvia makes the start go to the
            // fingerprint prompt instead of the login form.
            SecureStorage.SetAsync("SmartLogin", "Abilitato").Wait();
            SecureStorage.SetAsync("username", "mario.rossi").Wait();
            SecureStorage.SetAsync("password", "Password1!").Wait();
            Avvia();
            Attendi(CrossFingerprint.Recognised);
            Phone.Answer(CrossFingerprint.Recognised);
            Attendi("Prenotazione");

            Assert.Contains("Ospedale San Bernardo di Valfiorita", Phone.Screen);
        }

        [Fact]
        public void FacilityWithItsOwnLoginAsksForItsCredentialsBeforeHome()
        {
            // The preferred facility is switched to one that asks for its own credentials after
            // the app login.
            Account("mario.rossi").utente["strutturaPreferita"] = "150902";
            Accedi();
            Attendi("ACCESSO PER SERVIZI ASL");
            Phone.Do("type 1 MRSS80");
            Phone.Do("type 2 Asl-2024");
            Phone.Do("tap Accedi");
            Attendi("Accesso a ASL Collina Verde effettuato");
            Phone.Answer("ok");
            Attendi("Prenotazione");

            Assert.Contains("ASL Collina Verde", Phone.Screen);
        }

        [Fact]
        public void TermsMustBeAcceptedBeforeHomeAndRefusingGoesBack()
        {
            // A preferred facility is set so this account skips the facility choice and reaches
            // the terms instead.
            Account("anna.verdi").utente["strutturaPreferita"] = "150901";
            Accedi("anna.verdi", "Anna2024!");
            Attendi("Accetto");
            Phone.Do("tap Rifiuto");
            Assert.IsType<Login>(Phone.CurrentPage);

            // Refusing returns to the login page, and tapping Accedi there shows the terms once
            // more.
            Phone.Do("tap Accedi");
            Attendi("Accetto");
            Phone.Do("tap Accetto");
            Attendi("Prenotazione");
            Assert.True(Account("anna.verdi").terminiAccettati);
        }

        [Fact]
        public void LogoutTurnsOffNotificationsAndGoesBackToLogin()
        {
            Accedi();
            Attendi("Prenotazione");
            Phone.Do("tap Menu");
            Phone.Do("tap LOGOUT");
            Attendi("Registrati");

            Assert.IsType<Login>(Phone.CurrentPage);
            Assert.Equal("", Account("mario.rossi").tokenNotifiche);
        }
    }
}
