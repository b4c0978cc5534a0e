// Appointments: a contact's list in each backend family, details, cancel (SSN and A.L.P.I.),
// receipt, calendar, move (WebHospital, CyriDex) and change of operator id.
using System;
using System.IO;
using System.Linq;
using Backend;
using Backend.Routes;
using Platform;
using Xamarin.Essentials;
using Xunit;

namespace AlleLin.Tests
{
    /// <summary>
    /// Each test starts from AppTest's constructor, with empty phone storage, the app's statics
    /// reset and a newly started backend; the tests then change the backend's data directly through
    /// Stato.Data.
    /// </summary>
    public class AppuntamentiTest : AppTest
    {
        // Logs in with the preferred facility set in the backend, opens Appuntamenti, picks the contact.
        void ApriAppuntamenti(string contatto = "Mario", string struttura = "150901")
        {
            // This is written before Accedi, so it is in place when the app logs in; the Theory
            // tests switch between the four backend families only through this value.
            Stato.Data.accounts[0].utente["strutturaPreferita"] = struttura;
            Accedi();
            Attendi("Appuntamenti");
            Phone.Do("tap Appuntamenti");
            // Attendi also answers any "Allow AlleLin" question on the way, so the tap reaches the
            // contact and not an alert.
            Attendi(contatto);
            Phone.Do("tap " + contatto);
        }

        // The file of that kind the phone wrote after the given time (receipt, calendar).
        static string Scritto(string estensione, DateTime dopo)
        {
            // It stays null until the wait finds a match; assigning it inside the lambda keeps the
            // match after WaitFor returns.
            string file = null;
            // In memory mode, FileSystem.CacheDirectory sits in a temporary folder named per
            // process, so files from earlier tests in the run are still there; only files written
            // at or after dopo count. A failed wait shows the current screen as the message.
            Assert.True(Phone.WaitFor(() => (file = Directory.GetFiles(FileSystem.CacheDirectory, "*" + estensione).FirstOrDefault(f => File.GetLastWriteTime(f) >= dopo)) != null, TimeSpan.FromSeconds(20)), Phone.Screen);
            return File.ReadAllText(file);
        }

        /// <summary>
        /// SingleOrDefault returns null once the backend has removed the booking, which the cancel
        /// tests assert, and throws if two bookings share the id.
        /// </summary>
        Prenotazione Prenotazione(string id) => Stato.Data.appuntamenti.SingleOrDefault(p => p.id == id);

        // Giulia's prescriptions are exempt (E01): nothing to pay.
        [Theory]
        [InlineData("150901", "Giulia", "1500A1000000008", "€0.00")]
        [InlineData("150902", "Mario", "1500B2000000009", "€15.49")]
        [InlineData("150903", "Giulia", "1500C3000000009", "€0.00")]
        [InlineData("150904", "Mario", "1500D4000000009", "€23.00")]
        public void ListsTheContactsAppointmentsOfEachFamily(string struttura, string contatto, string nre, string importo)
        {
            // Mario's ASL account shares the app password, so no second login is asked.
            Stato.Data.accounts[0].credenzialiStruttura["150902"].password = "Password1!";
            ApriAppuntamenti(contatto, struttura);
            // Waiting for this family's prescription number shows that the right list has loaded
            // before its receipt button and amount are checked.
            Attendi(nre);
            Assert.Contains("Cedolino", Phone.Screen);
            Assert.Contains(importo, Phone.Screen);
        }

        [Fact]
        public void DetailsShowTheVisitWithPlaceAndNote()
        {
            ApriAppuntamenti();
            Attendi("Dettagli");
            Phone.Do("tap Dettagli");
            Attendi("Prestazione: Prima visita oculistica");
            Assert.Contains("Portare gli occhiali in uso", Phone.Screen);
            // The details of this booking are expected to offer Sposta, which the WebHospital move
            // test later uses.
            Assert.Contains("Sposta", Phone.Screen);
        }

        [Fact]
        public void CancellingAnOldPrescriptionAsksFirstThenRemovesIt()
        {
            ApriAppuntamenti();
            Attendi("Annulla");
            Phone.Do("tap Annulla");
            Attendi("più di 30 giorni");
            // The question about the prescription being older than 30 days comes before the real
            // confirmation, and both must be answered si for the cancel to go ahead.
            Phone.Answer("si");
            Attendi("Vuoi annullare la prenotazione 1500A1000000009?");
            Phone.Answer("si");
            Attendi("è stata annullata");
            Phone.Answer("ok");

            // The list is opened again after the backend dropped P0001, so the empty-list message
            // shows the app reloaded instead of keeping the old row.
            Assert.Null(Prenotazione("P0001"));
            Attendi("Appuntamenti");
            Phone.Do("tap Appuntamenti");
            Attendi("Mario");
            Phone.Do("tap Mario");
            Attendi("Ops non hai appuntamenti");
        }

        [Fact]
        public void DecliningTheOldPrescriptionQuestionKeepsTheBooking()
        {
            ApriAppuntamenti();
            Attendi("Annulla");
            Phone.Do("tap Annulla");
            Attendi("più di 30 giorni");
            Phone.Answer("no");

            // WaitIdle gives any further question time to appear; no pending alert afterwards
            // means that answering no ended the flow.
            Assert.True(Phone.WaitIdle());
            Assert.Null(Phone.PendingAlert);
            Assert.NotNull(Prenotazione("P0001"));
        }

        [Fact]
        public void CancelRefusedByTheBackendIsShownAndTheBookingStays()
        {
            ApriAppuntamenti();
            Attendi("Annulla");
            // Meanwhile the visit came within 48 hours: the list still allows it, the backend refuses.
            Prenotazione("P0001").appuntamenti[0].quando = Cup.D(DateTime.Today.AddDays(1)) + " 11:00";
            Phone.Do("tap Annulla");
            Attendi("più di 30 giorni");
            Phone.Answer("si");
            Attendi("Vuoi annullare la prenotazione");
            Phone.Answer("si");
            // The backend's refusal comes back as an alert, and after ok the screen still holds
            // [AppuntamentoInDettaglio].
            Attendi("Mancano meno di 48 ore");
            Phone.Answer("ok");

            Assert.NotNull(Prenotazione("P0001"));
            Assert.Contains("[AppuntamentoInDettaglio]", Phone.Screen);
        }

        [Fact]
        public void CancellingAnAlpiVisitUsesItsBookingCode()
        {
            // This adds an A.L.P.I. booking (tipo L, prefix ALPI) nine days ahead and removes
            // P0001, so it is the only booking and "tap Annulla" can only reach it.
            Stato.Data.appuntamenti.Add(new Prenotazione
            {
                id = "P0100", struttura = "150901", codiceFiscale = "RSSMRA80A01H501U", nome = "Mario", cognome = "Rossi", tipo = "L", prenotata = Cup.D(DateTime.Today),
                PrefissoAgendaRiferimento = "ALPI", CodiceUnivoco = "0100",
                appuntamenti = { new Appuntamento { id = "A0100", agenda = "ALPI-1", quando = Cup.D(DateTime.Today.AddDays(9)) + " 15:00" } },
            });
            Stato.Data.appuntamenti.RemoveAll(p => p.id == "P0001");
            ApriAppuntamenti();
            Attendi("Visita cardiologica in libera professione");
            // Unlike the SSN cancel, no "più di 30 giorni" question is expected, so only the
            // confirmation is answered.
            Phone.Do("tap Annulla");
            Attendi("Vuoi annullare la prenotazione");
            Phone.Answer("si");
            // The message names the prefix joined to CodiceUnivoco: ALPI + 0100 = ALPI0100.
            Attendi("ALPI0100 è stata annullata");
            Phone.Answer("ok");

            Assert.Null(Prenotazione("P0100"));
        }

        [Fact]
        public void TheReceiptIsSavedAsPdf()
        {
            // This is taken before opening, so Scritto ignores PDFs left in the shared cache
            // folder by earlier tests.
            DateTime inizio = DateTime.Now;
            ApriAppuntamenti();
            Attendi("Cedolino");
            Phone.Do("tap Cedolino");
            // This answers the permission question that the tap raises, directly instead of
            // through Attendi.
            Phone.Answer("Allow");

            string pdf = Scritto(".pdf", inizio);
            // The file is read as text, so the header and the booking's wording are searched for
            // as plain strings.
            Assert.StartsWith("%PDF-", pdf);
            Assert.Contains("Cedolino di prenotazione", pdf);
            Assert.Contains("Impegnativa: 1500A1000000009", pdf);
        }

        // WebHospital gives the visit's time; the ASL only its day, an all-day entry.
        [Theory]
        [InlineData("150901", "P0001", "DTSTART:yyyyMMdd'T'HHmmss")]
        [InlineData("150902", "P0004", "DTSTART;VALUE=DATE:yyyyMMdd")]
        public void TheVisitIsAddedToTheCalendarAsIcs(string struttura, string prenotazione, string inizioEvento)
        {
            DateTime inizio = DateTime.Now;
            // The 150902 row needs this to avoid a second login; for 150901 it has no effect on
            // the flow.
            Stato.Data.accounts[0].credenzialiStruttura["150902"].password = "Password1!";
            ApriAppuntamenti(struttura: struttura);
            Attendi("Aggiungi al calendario");
            // The first tap only asks the calendar permissions (Attendi allows them), the second writes.
            Phone.Do("tap Aggiungi al calendario");
            Attendi("Aggiungi al calendario");
            Phone.Do("tap Aggiungi al calendario");

            string ics = Scritto(".ics", inizio);
            Assert.Contains("SUMMARY:Appuntamento ", ics);
            // The format strings carry the ICS property name as literal text, so the 150901 row
            // expects the visit's date and time and the 150902 row expects the date only.
            Assert.Contains(Cup.Dt(Prenotazione(prenotazione).appuntamenti[0].quando).ToString(inizioEvento), ics);
        }

        [Fact]
        public void MovingAWebHospitalVisitBooksTheFreeSlotAndShowsTheNewDate()
        {
            ApriAppuntamenti();
            Attendi("Dettagli");
            // This is read before moving for the comparison; Single() afterwards also checks that
            // the move replaced the appointment instead of adding one.
            string prima = Prenotazione("P0001").appuntamenti[0].quando;
            Phone.Do("tap Dettagli");
            Attendi("Sposta");
            Phone.Do("tap Sposta");
            Attendi("Vuoi spostare");
            Phone.Answer("si");
            Attendi("Prossima Disponibilità");
            Phone.Do("tap Prenota");
            Attendi("Congratulazioni");
            Phone.Answer("ok");

            string dopo = Prenotazione("P0001").appuntamenti.Single().quando;
            Assert.NotEqual(prima, dopo);
            Attendi("Appuntamenti");
            Phone.Do("tap Appuntamenti");
            Attendi("Mario");
            Phone.Do("tap Mario");
            // Only the day part of the new quando, the text before the space, is expected after
            // "Data: ".
            Attendi("Data: " + dopo.Split(' ')[0]);
        }

        [Fact]
        public void MovingACyriDexVisitSendsItsAmbulatoryAndBooksTheSlot()
        {
            ApriAppuntamenti(struttura: "150904");
            Attendi("Dettagli");
            string prima = Prenotazione("P0006").appuntamenti[0].quando;
            Phone.Do("tap Dettagli");
            Attendi("Sposta");
            Phone.Do("tap Sposta");
            Attendi("Vuoi spostare");
            Phone.Answer("si");
            Attendi("Prossima Disponibilità");
            Phone.Do("tap Prenota");
            // CyriDex confirms with this message, where WebHospital shows "Congratulazioni".
            Attendi("Appuntamento spostato");
            Phone.Answer("ok");

            Assert.NotEqual(prima, Prenotazione("P0006").appuntamenti.Single().quando);
        }

        [Fact]
        public void ChangingTheOperatorIdBringsADeskBookingToTheContact()
        {
            ApriAppuntamenti("Giulia");
            Attendi("Vedi qui");
            // The desk booking with this prescription is not yet among the second contact's
            // appointments.
            Assert.DoesNotContain("1500A1000000007", Phone.Screen);
            Phone.Do("tap Vedi qui");
            Attendi("INVIA");
            // The entry's label contains spaces, so it is quoted in the command.
            Phone.Do("type \"Inserisci Codice Prenotazione\" P0003");
            Phone.Do("tap INVIA");
            Attendi("ora visibile tra gli appuntamenti di Giulia Rossi");
            Phone.Answer("ok");

            // The backend has cleared the booking's operatore, and reopening the list then shows
            // the booking for the contact.
            Assert.Null(Prenotazione("P0003").operatore);
            Attendi("Appuntamenti");
            Phone.Do("tap Appuntamenti");
            Attendi("Giulia");
            Phone.Do("tap Giulia");
            Attendi("1500A1000000007");
        }
    }
}
