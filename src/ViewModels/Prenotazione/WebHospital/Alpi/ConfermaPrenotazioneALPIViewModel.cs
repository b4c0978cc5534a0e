/*
 * Lists the ALPI appointment slots for one month and lets the user sort them, move between months,
 * pick a contact and confirm a booking. The constructor sorts the slots it is given, fills the
 * month, year and service header, and loads the contacts. If there are no slots, it shows a single
 * placeholder row instead. The month arrows call CiclaMese, which queries Connessioni.ProposteALPI
 * starting on the 1st and again from each Monday of the month, then replaces Proposte with the
 * collected rows. Picking a slot stores it in AppuntamentoDaConfermare.
 * ConfermaAppuntamentoALPIMethod then sends it with the selected contact.
 */
using AlleLin.Models;
using AlleLin.Models.Alpi;
using AlleLin.Models.StaticClass;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Prenotazione.WebHospital.Alpi
{
    public class ConfermaPrenotazioneALPIViewModel : PannelViewModel
    {
        #region public var


        /// <summary>
        /// Header values shown above the list; MeseRicerca holds the Italian month name from the
        /// "MMMM" format, for example "giugno".
        /// </summary>
        private string _meseRicerca="";
        private string _prestazioneRicerca="";
        private string _contattoDaPrenotare = "";
        public string ContattoDaPrenotare
        {
            get => _contattoDaPrenotare;
            set
            {
                _contattoDaPrenotare = value;
                NotifyPropertyChanged("ContattoDaPrenotare");
            }
        }

        private bool _rightArrow = true;

        private string _annoRicerca = "";
        /// <summary>
        /// Italian culture used both to parse the "dd/MM/yy" slot dates and to format month names.
        /// The month methods create an identical local copy.
        /// </summary>
        private System.Globalization.CultureInfo myCI = new System.Globalization.CultureInfo("it-IT", false);

        /// <summary>
        /// Starts as an empty instance so the codPrestazione check in
        /// ConfermaAppuntamentoALPIMethod can run before any slot is picked.
        /// </summary>
        private PrenotazioneAlpi _appuntamentiDaConfermare = new PrenotazioneAlpi();
        /// <summary>
        /// Filled by RicezioneContattiAsync, sorted by surname.
        /// </summary>
        private ObservableCollection<AlleLin.Models.Utenze.DatiUtenza> _listaContatti =  new ObservableCollection<AlleLin.Models.Utenze.DatiUtenza>();
        public ObservableCollection<AlleLin.Models.Utenze.DatiUtenza> ListaContatti
        {
            get => _listaContatti;
            set
            {
                _listaContatti = value;
                NotifyPropertyChanged("ListaContatti");
            }
        }
        private AlleLin.Models.Utenze.DatiUtenza _contattoSelezionato = new AlleLin.Models.Utenze.DatiUtenza();
        public AlleLin.Models.Utenze.DatiUtenza ContattoSelezionato
        {
            get => _contattoSelezionato;
            set
            {
                _contattoSelezionato = value;
                NotifyPropertyChanged("ContattoSelezionato");
            }
        }

        public PrenotazioneAlpi AppuntamentoDaConfermare
        {
            get => _appuntamentiDaConfermare;
            set
            {
                _appuntamentiDaConfermare = value;
                NotifyPropertyChanged("AppuntamentoDaConfermare");
            }
        }
        /// <summary>
        /// Backed by _rightArrow, which starts true; both month methods set it to true again.
        /// </summary>
        public bool ReftArrow
        {
            get => _rightArrow;
            set
            {
                _rightArrow = value;
                NotifyPropertyChanged("ReftArrow");
            }
        }

        /// <summary>
        /// Starts false, so the user cannot go back from the first month shown; MeseSuccessivo
        /// enables it and MesePrecedente disables it on reaching the current month.
        /// </summary>
        private bool _leftArrow = false;
        public bool LeftArrow
        {
            get => _leftArrow;
            set
            {
                _leftArrow = value;
                NotifyPropertyChanged("LeftArrow");
            }
        }
        /// <summary>
        /// Sorting and month changes replace the whole collection rather than reordering it, so the
        /// binding is refreshed through PropertyChanged.
        /// </summary>
        private ObservableCollection<PrenotazioneAlpi> _proposte;
        public ObservableCollection<PrenotazioneAlpi> Proposte
        {
            get => _proposte;
            set
            {
                _proposte = value;
                NotifyPropertyChanged("Proposte");
            }
        }
        /// <summary>
        /// Service request passed to every ProposteALPI query; its desPrestazione is the header
        /// text when no slots are passed in.
        /// </summary>
        private Models.Alpi.Prestazioni appuntamento;
        private bool _isBusy;
        private bool _isVisiblePanelFiltri;
        private bool _isVisiblePanelConferma;
        /// <summary>
        /// Panel index handed to ReUPPanel: 0 when the filter panel is toggled, 1 when a slot is
        /// picked for confirmation.
        /// </summary>
        public int tabellaSelected;

        public bool IsVisiblePanelFiltri
        {
            get => _isVisiblePanelFiltri;
            set
            {
                _isVisiblePanelFiltri = value;
                NotifyPropertyChanged("IsVisiblePanelFiltri");
            }
        }
        public bool IsVisiblePanelConferma
        {
            get => _isVisiblePanelConferma;
            set
            {
                _isVisiblePanelConferma = value;
                NotifyPropertyChanged("IsVisiblePanelConferma");
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }
        #endregion
        public string MeseRicerca
        {
            get => _meseRicerca;
            set
            {
                _meseRicerca = value;
                NotifyPropertyChanged("MeseRicerca");
            }
        }
        public string AnnoRicerca
        {
            get => _annoRicerca;
            set
            {
                _annoRicerca = value;
                NotifyPropertyChanged("AnnoRicerca");
            }
        }
        public string PrestazioneRicerca
        {
            get => _prestazioneRicerca;
            set
            {
                _prestazioneRicerca = value;
                NotifyPropertyChanged("PrestazioneRicerca");
            }
        }
        public ConfermaPrenotazioneALPIViewModel(ObservableCollection<PrenotazioneAlpi> proposte, Models.Alpi.Prestazioni appuntamento) 
        {
            // Sort key joins date and time, for example "05/06/24" and "09:30" become "05/06/24
            // 09:30:00", parsed with the Italian culture.
            Proposte = new ObservableCollection<PrenotazioneAlpi>(proposte.OrderBy(c=>Convert.ToDateTime(c.data+" "+c.ora+":00",myCI)) );
            this.appuntamento = appuntamento;
            // Year and month are taken from the first element of the list as passed, before
            // sorting; the service header comes from the sorted list.
            if (proposte.Count > 0)
            {
                DateTime nsdc = Convert.ToDateTime(proposte[0].data, myCI);
                AnnoRicerca = nsdc.ToString("yyyy", myCI);
                MeseRicerca = nsdc.ToString("MMMM", myCI);
                PrestazioneRicerca = Proposte[0].desPrestazione;
            }
            else {
                AnnoRicerca = DateTime.Today.ToString("yyyy", myCI);
                MeseRicerca = DateTime.Today.ToString("MMMM", myCI);
                PrestazioneRicerca = appuntamento.desPrestazione;
                var temp = new PrenotazioneAlpi();
                temp.data =DateTime.Today.ToString("dd/MM/yy",myCI);
                temp.medico = "NESSUNA PRESTAZIONE DISPONIBILE PER IL MESE CORRENTE";
                temp.importo = "--";

                Proposte.Add(temp);
            }
            // The returned task is not awaited, so the commands below are created while the
            // contacts are still loading.
            RicezioneContattiAsync();

            SelezionaAppuntamento = new Command(SelezionaAppuntamentoMetod);
            RightArrowCliked = new Command(MeseSuccessivo);
            LeftArrowCliked = new Command(MesePrecedente);
            FiltraListaCommand = new Command(FiltraLista);
            VisualizzaPanelFiltri = new Command(VisualizzaFiltriMethod);
            SelezionaIlPaziente = new Command(SelezionaPazienteMethod);
            ConfermaAppuntamentoALPI = new Command(ConfermaAppuntamentoALPIMethod);
        }
        #region command
        public Command SelezionaAppuntamento { get; set; }
        
        public Command LeftArrowCliked { get; set; }
        public Command RightArrowCliked { get; set; }

        public Command FiltraListaCommand { get; set; }

        public Command VisualizzaPanelFiltri { get; set; }

        public Command SelezionaIlPaziente { get; set; }

        public Command ConfermaAppuntamentoALPI { get; set; }
        #endregion
        /// <summary>
        /// Confermo l'appunatmento selezionato e torno alla home dell'applicazione
        /// </summary>
        public async void ConfermaAppuntamentoALPIMethod()
        {

            // Both a contact with a name and a slot with a service code are required before the
            // booking is sent.
            if (!string.IsNullOrEmpty(ContattoSelezionato.nome) && !string.IsNullOrEmpty(AppuntamentoDaConfermare.codPrestazione))
            {
                IsBusy = true;
                var si = await DisplayAlertStatic.DisplayAllertMessageQuestion("Confermare l'appuntamento?", true).ConfigureAwait(true);
                if (si)
                {
                    // The chosen contact is attached to the slot object itself, which is what gets
                    // sent.
                    AppuntamentoDaConfermare.assistito = ContattoSelezionato;
                    Response<string> prenotato = await Connessioni.ConfermaPrenotazioneALPI(AppuntamentoDaConfermare).ConfigureAwait(true);
                    if (string.IsNullOrEmpty(prenotato.errore))
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(prenotato.data, false).ConfigureAwait(true);
                        // The app returns to the root page only after a successful booking; on an
                        // error the user stays here to try again.
                        await Application.Current.MainPage.Navigation.PopToRootAsync().ConfigureAwait(true);
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(prenotato.errore, false).ConfigureAwait(true);
                    }

                }
                // Reached whether the user declined or the server returned an error.
                IsBusy = false;
            }
            else {
               await DisplayAlertStatic.DisplayAllertMessage("Selezionare prima il contatto per cui prenotare", true).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Visualizza i filtri toppo cliccato
        /// </summary>
        public void VisualizzaFiltriMethod()
        {

            // The same command opens and closes the filter panel.
            IsVisiblePanelFiltri = !IsVisiblePanelFiltri;

            tabellaSelected = 0;
            ReUPPanel(tabellaSelected);

        }
        /// <summary>
        /// rimetodo in ordine la lista di proposte in base alla selezione fatta
        /// </summary>
        /// <param name="selezione"></param>
        public void FiltraLista(object selezione)
        {
            // 0 per data ora Crescente        1 per importo Crescente        2 per Medico Crescente
            // 3 per data ora Decrescente      4 per importo Decrescente      5 per Medico Decrescente
            // A single row, such as the placeholder of a month with no slots, has no price or time
            // to sort by and is already in order.
            if (Proposte.Count < 2)
            {
                IsVisiblePanelFiltri = false;
                return;
            }
            // Convert.ToInt32 accepts the command parameter either as a number or as a numeric
            // string such as "3".
            switch (Convert.ToInt32(selezione))
            {
                case 0:
                    Proposte = new ObservableCollection<PrenotazioneAlpi>(Proposte.OrderBy(i => Convert.ToDateTime(i.data + " " + i.ora + ":00", myCI)));
                    IsVisiblePanelFiltri = false;
                    break;
                case 1:
                    // Prices are parsed with the current culture. Slots with equal price keep
                    // chronological order through the date-time tie-breaker.
                    Proposte = new ObservableCollection<PrenotazioneAlpi>(Proposte.OrderBy(i => Convert.ToDouble(i.importo)).ThenBy(i => Convert.ToDateTime(i.data + " " + i.ora + ":00", myCI)));
                    IsVisiblePanelFiltri = false;
                    break;


                case 2:
                    Proposte = new ObservableCollection<PrenotazioneAlpi>(Proposte.OrderBy(i => i.medico).ThenBy(i => Convert.ToDateTime(i.data + " " + i.ora + ":00", myCI)));
                    IsVisiblePanelFiltri = false;
                    break;
                case 3:
                    Proposte = new ObservableCollection<PrenotazioneAlpi>(Proposte.OrderByDescending(i => Convert.ToDateTime(i.data + " " + i.ora + ":00", myCI)));
                    IsVisiblePanelFiltri = false;
                    break;
                case 4:
                    // Even in the descending sorts, ties are broken by ascending date and time.
                    Proposte = new ObservableCollection<PrenotazioneAlpi>(Proposte.OrderByDescending(i => Convert.ToDouble(i.importo)).ThenBy(i => Convert.ToDateTime(i.data + " " + i.ora + ":00", myCI)));
                    IsVisiblePanelFiltri = false;
                    break;
                case 5:
                    Proposte = new ObservableCollection<PrenotazioneAlpi>(Proposte.OrderByDescending(i => i.medico).ThenBy(i => Convert.ToDateTime(i.data + " " + i.ora + ":00", myCI)));
                    IsVisiblePanelFiltri = false;
                    break;
                // An unknown code leaves the list and the open filter panel unchanged.
                default:
                    break;
            }
        }
        /// <summary>
        /// Seleziona il paziente da cui fare la prenotazione
        /// </summary>
        /// <param name="pazienteSelezionato"></param>
        public void SelezionaPazienteMethod(object pazienteSelezionato)
        {
             // Anything that is not a DatiUtenza makes ContattoSelezionato null.
             ContattoSelezionato = pazienteSelezionato as AlleLin.Models.Utenze.DatiUtenza;
        }
        /// <summary>
        /// Ricevo la lista di contatti dell'utente
        /// </summary>
        public async Task RicezioneContattiAsync()
        {
            try
            {
                // Assigning the field does not notify the view; the sorted copy set through
                // ListaContatti below does.
                _listaContatti = DatiContatti.ListaContattiUtentePrincipale;
                // When DatiContatti.ListaContatti is empty, the main user is preselected so a
                // booking can be confirmed without choosing a contact.
                if (DatiContatti.ListaContatti.Count == 0)
                {
                    ContattoSelezionato = DatiContatti.UtenzaPrincipale;
                }
                ListaContatti = new ObservableCollection<AlleLin.Models.Utenze.DatiUtenza>(_listaContatti.OrderBy(x => x.cognome).ToList());
            }
            catch (Exception ex)
            {
                // Failures are shown to the user under the "ricezione contatti" label instead of
                // being thrown into the constructor's unobserved task.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "ricezione contatti", true).ConfigureAwait(true);
            }

            
        }
        /// <summary>
        ///  Quando viene fatta la seleziono segnalo l'appuntamento e passo alla schermata tramite la nuvigazione
        /// </summary>
        /// <param name="appuntamentoSelezionato"></param>
        public async void SelezionaAppuntamentoMetod(object appuntamentoSelezionato)
        {
            IsBusy = true;
            try
            {
                // A null or wrong-type parameter makes the next line throw, and the empty catch
                // below ignores it.
                PrenotazioneAlpi temp = appuntamentoSelezionato as PrenotazioneAlpi;
                // Only rows with a service code can be confirmed; other rows do nothing when
                // tapped.
                if (!string.IsNullOrWhiteSpace(temp.codPrestazione))
                {
                    AppuntamentoDaConfermare = temp;
                    IsVisiblePanelConferma = true;
                    // Switches ReUPPanel to the confirmation panel.
                    tabellaSelected = 1;
                    ReUPPanel(tabellaSelected);
                }

            }
            catch (Exception)
            {

            }
            // Reached on every path because the catch swallows all exceptions.
            IsBusy = false;
        }
        public async void selezionaMese()
        {
            IsBusy = true;
            IsBusy = false;
        }
        /// <summary>
        /// dato il mese corrente faccio la ricerca per il mese precedente
        /// </summary>
        public async void MesePrecedente()
        {
            IsBusy = true;
            try
            {
                ReftArrow = true;
                CultureInfo myCI = new CultureInfo("it-IT", false);
                // The displayed month is read from the first row; rows loaded by CiclaMese all
                // fall in the queried month.
                DateTime mese = Convert.ToDateTime(Proposte[0].data, myCI);

                // Going back stops at the current month. For example, showing July 2024 in May
                // 2024 steps to June; showing May 2024 does nothing.
                if (mese.Month != DateTime.Now.Month || mese.Year != DateTime.Now.Year)
                {
                    mese = mese.AddMonths(-1);
                    // LeftArrow is disabled as soon as the target month is the current one, before
                    // the query succeeds.
                    if (mese.Month == DateTime.Now.Month)
                    {
                        if (mese.Year == DateTime.Now.Year)
                        {
                            LeftArrow = false;
                           
                        }
                    }
                    ObservableCollection<PrenotazioneAlpi> test = new ObservableCollection<PrenotazioneAlpi>();
                    // The query always starts on the 1st, for example "01/06/24"; on failure
                    // CiclaMese has already shown the error and the old list stays.
                    if(await CiclaMese("01/" + mese.ToString("MM/yy", myCI), test).ConfigureAwait(true))
                    {
                        Proposte = new ObservableCollection<PrenotazioneAlpi>(test.OrderBy(c => Convert.ToDateTime(c.data + " " + c.ora + ":00", myCI)));
                        // The placeholder keeps the stepped date, so its month drives the next
                        // arrow press. For example, 12/07/24 stepped back gives 12/06/24.
                        if(Proposte.Count == 0)
                        {
                            var temp = new PrenotazioneAlpi();
                            temp.data = mese.ToString("dd/MM/yy", myCI);
                            temp.medico = "NESSUNA PRESTAZIONE DISPONIBILE PER IL MESE CORRENTE";
                            temp.importo = "--";
                            Proposte.Add(temp);
                        } 
                        MeseRicerca = mese.ToString("MMMM", myCI);
                        AnnoRicerca = mese.ToString("yyyy", myCI);
                    }
                    
                }
            }
            catch (Exception)
            {

            }
            // Every exception, including a date that will not parse, is swallowed and only clears
            // the busy flag.
            IsBusy = false;
        }
        /// <summary>
        /// dato il mese corrente faccio la ricerca per il meese successivo
        /// </summary>
        public async void MeseSuccessivo()
        {
            IsBusy = true;
            try
            {
                ReftArrow = true;
                // Moving forward always makes going back possible again; there is no upper limit
                // on months.
                LeftArrow = true;
                CultureInfo myCI = new CultureInfo("it-IT", false);
                DateTime mese = Convert.ToDateTime(Proposte[0].data, myCI);
                // AddMonths clamps the day to the target month's length, so 31/01/24 becomes
                // 29/02/24.
                mese = mese.AddMonths(1);

                ObservableCollection<PrenotazioneAlpi> test = new ObservableCollection<PrenotazioneAlpi>();
                if (await CiclaMese("01/" + mese.ToString("MM/yy", myCI), test).ConfigureAwait(true))
                {
                    Proposte = new ObservableCollection<PrenotazioneAlpi>(test.OrderBy(c => Convert.ToDateTime(c.data + " " + c.ora + ":00", myCI)));
                    if (Proposte.Count == 0)
                    {
                        var temp = new PrenotazioneAlpi();
                        temp.data = mese.ToString("dd/MM/yy", myCI);
                        temp.medico = "NESSUNA PRESTAZIONE DISPONIBILE PER IL MESE CORRENTE";
                        temp.importo = "--";
                        Proposte.Add(temp);
                    }
                    MeseRicerca = mese.ToString("MMMM", myCI);
                    AnnoRicerca = mese.ToString("yyyy", myCI);
                }

            }
            catch (Exception)
            {

            }
            IsBusy = false;
        }

        private async Task<bool> CiclaMese(String data, ObservableCollection<PrenotazioneAlpi> test)
        {
            CultureInfo myCI = new CultureInfo("it-IT", false);
            // data is either "01/MM/yy" from the month methods or a Monday's "dd/MM/yy" from the
            // recursion below.
            DateTime mese = Convert.ToDateTime(data, myCI);
            DateTime firstDay;
            // Both branches give the same year and month, and firstDayOfMonth below takes only
            // those, so Mondays always covers the whole month.
            if (DateTime.Today.Month == mese.Month && DateTime.Today.Year == mese.Year)
            {
                firstDay = DateTime.Today;
            }
            else
            {
                firstDay = mese;
            }
            var firstDayOfMonth = new DateTime(firstDay.Year, firstDay.Month, 1);
            List<DateTime> Mondays = new List<DateTime>();
            // Collects every Monday of the month; for July 2024 this is the 1st, 8th, 15th, 22nd
            // and 29th.
            for (var i = 0; i < DateTime.DaysInMonth(firstDay.Year, firstDay.Month); i++)
            {
                var dt = firstDayOfMonth.AddDays(i);
                if (dt.DayOfWeek == DayOfWeek.Monday)
                {
                    Mondays.Add(dt);
                }
            }
            // The service is queried with the exact date string, so each call covers slots from
            // that day onward.
            Response<ObservableCollection<PrenotazioneAlpi>> mostraCicli = await Connessioni.ProposteALPI(appuntamento, data).ConfigureAwait(true);
            if (string.IsNullOrWhiteSpace(mostraCicli.errore))
            {
                foreach (PrenotazioneAlpi item in mostraCicli.data)
                {
                    // Only the month is compared, not the year. Returned slots from other months
                    // are dropped, and there is no check for a slot already added.
                    if (Convert.ToDateTime(item.data, myCI).Month == mese.Month)
                    {
                        test.Add(item);
                    }

                }
            }
            else
            {
                // The error is shown here, and the false result tells the caller to keep the
                // current list.
                await DisplayAlertStatic.DisplayAllertMessage(mostraCicli.errore, true).ConfigureAwait(true);
                return false;
            }

            foreach (DateTime item in Mondays)
            {
                //se il giorno è maggiore il lunedi lo controllo 
                if (item > mese)
                {
                    // Recurses from the first Monday after this call's date. Starting from
                    // 01/07/24, the calls run 01, 08, 15, 22 and 29 July, then the last call finds
                    // no later Monday and returns true. An error in any call is passed back as
                    // false.
                    return await CiclaMese(item.ToString("dd/MM/yy", myCI), test);
                }
            }
            // Reached by the last call of the chain, when no Monday of the month is later than its
            // date.
            return true;
        }

    }//fine classe
}
