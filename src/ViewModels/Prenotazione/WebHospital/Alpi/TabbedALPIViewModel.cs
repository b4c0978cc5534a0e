/*
 * Drives a two-tab ALPI booking screen: the user picks either a doctor and then one of that
 * doctor's services, or a service and then a doctor who offers it. At construction, it loads the
 * doctors and the full list of doctor-service entries. It keeps unfiltered copies for search and
 * builds a de-duplicated service list for the service tab. Selecting a doctor or a service fills
 * the matching second-level panel from the full entry list. Selecting a row in either panel
 * gathers the month's proposals through the recursive CiclaMese, and only if that succeeds pushes
 * the confirmation page.
 */
using AlleLin.Models;
using AlleLin.Models.Alpi;
using AlleLin.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Prenotazione.WebHospital.Alpi
{

    public class TabbedALPIViewModel : PannelViewModel
    {
        #region Properties
        /// <summary>
        /// Header of the doctors-for-service panel, set to the selected service's description.
        /// </summary>
        private string titoloPanelPrestazione = "";
        public string TitoloPanelPrestazione
        {
            get
            {
                return titoloPanelPrestazione;
            }
            set
            {
                titoloPanelPrestazione = value;
                NotifyPropertyChanged("TitoloPanelPrestazione");
            }
        }

        /// <summary>
        /// Header of the services-for-doctor panel, set to the doctor's surname followed by the
        /// first name.
        /// </summary>
        private string titoloPanelMedico = "";
        public string TitoloPanelMedico
        {
            get
            {
                return titoloPanelMedico;
            }
            set
            {
                titoloPanelMedico = value;
                NotifyPropertyChanged("TitoloPanelMedico");
            }
        }
        public bool IsVisiblePanelMedici
        {
            get { return _isVisiblePanelMedici; }
            set
            {
                _isVisiblePanelMedici = value;
                NotifyPropertyChanged("IsVisiblePanelMedici");
            }
        }
        /// <summary>
        /// Backed by _isVisible, whose only use is this flag.
        /// </summary>
        public bool IsVisiblePanelPrestazioni
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                NotifyPropertyChanged("IsVisiblePanelPrestazioni");
            }
        }
        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }
        private bool _isVisible;
        private bool _isVisiblePanelMedici;
        private ObservableCollection<Medici> _listaMedici;
        /// <summary>
        /// Every loaded doctor sorted by surname, then first name. Search filters from this list,
        /// and CercaMedico returns early until it is filled.
        /// </summary>
        private ObservableCollection<Medici> listaMediciRicerca;
        private ObservableCollection<Prestazioni> _listaPrestazioni;
        /// <summary>
        /// Service list with one entry per code and description pair; CercaPrestazioni rebuilds
        /// ListaPrestazioni from it.
        /// </summary>
        private ObservableCollection<Prestazioni> _listaPrestazioniFiltrata;
        /// <summary>
        /// Every doctor-service entry sorted by description, used to fill both second-level panels.
        /// It stays null until the services are loaded.
        /// </summary>
        private ObservableCollection<Prestazioni> listaPrestazioniRicerca;
        /// <summary>
        /// Entries offered by the selected doctor, rebuilt on each doctor selection.
        /// </summary>
        private ObservableCollection<Prestazioni> _listMedicoPrestazione;
        public ObservableCollection<Prestazioni> ListPrestazioneMedico
        {
            get { return _listPrestazioneMedico; }
            set
            {
                _listPrestazioneMedico = value;
                NotifyPropertyChanged("ListPrestazioneMedico");
            }
        }
        public ObservableCollection<Prestazioni> ListMedicoPrestazione
        {
            get { return _listMedicoPrestazione; }
            set
            {
                _listMedicoPrestazione = value;
                NotifyPropertyChanged("ListMedicoPrestazione");
            }
        }
        /// <summary>
        /// Entries for the selected service, headed by the synthetic all-doctors row.
        /// </summary>
        private ObservableCollection<Prestazioni> _listPrestazioneMedico;
        public ObservableCollection<Medici> ListaMedici
        {
            get { return _listaMedici; }
            set
            {
                _listaMedici = value;
                NotifyPropertyChanged("ListaMedici");
            }
        }
        public ObservableCollection<Prestazioni> ListaPrestazioni
        {
            get { return _listaPrestazioni; }
            set
            {
                _listaPrestazioni = value;
                NotifyPropertyChanged("ListaPrestazioni");
            }
        }
        #endregion

        public TabbedALPIViewModel()
        {
            ListaMedici = new ObservableCollection<Medici>();
            ListaPrestazioni = new ObservableCollection<Prestazioni>();
            ListPrestazioneMedico = new ObservableCollection<Prestazioni>();
            ListMedicoPrestazione = new ObservableCollection<Prestazioni>();
            IsVisiblePanelPrestazioni = false;
            // The names cross over: choosing a doctor builds that doctor's service list, choosing
            // a service builds its doctor list, and both second-level selections share one
            // handler.
            SelezionaMedico = new Command(RicezioneListaPrestazioni);
            SelezionaPrestazione = new Command(RicezioneListaMedici);
            SelezionaMedicoPrestazione = new Command(SelezionaMedicoPrestazioneMethod);
            SelezionaPrestazioneMedico = new Command(SelezionaMedicoPrestazioneMethod);
            // Doctors load before services, and both run on the UI thread. Until
            // RiceviListaPrestazioni finishes, listaPrestazioniRicerca stays null, so selecting a
            // doctor or a service before then ends in the catch block.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await RiceviListaMedici().ConfigureAwait(true);
                await RiceviListaPrestazioni().ConfigureAwait(true);

            });

        }


        #region Commands
        public Command CercaCommand { get; set; }
        public Command SelezionaMedico { get; set; }
        public Command SelezionaPrestazione { get; set; }
        public Command SelezionaMedicoPrestazione { get; set; }
        public Command SelezionaPrestazioneMedico { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Fills the doctors panel for a service from the full entry list. A null or non-service
        /// argument just reopens the panel with its previous rows.
        /// </summary>
        public async void RicezioneListaMedici(object PrestazioneSelezionata)
        {
            try
            {
                IsBusy = true;
                var prestazioneSelect = PrestazioneSelezionata as Prestazioni;
                if (prestazioneSelect != null)
                {
                    ListPrestazioneMedico.Clear();
                    // Code and description must match the selected service's exactly, ignoring case.
                    var listaFiltrataMedici = listaPrestazioniRicerca.Where(prestazione => string.Equals(prestazione.codPrestazione, prestazioneSelect.codPrestazione, StringComparison.OrdinalIgnoreCase) && string.Equals(prestazione.desPrestazione, prestazioneSelect.desPrestazione, StringComparison.OrdinalIgnoreCase));
                    TitoloPanelPrestazione = prestazioneSelect.desPrestazione;


                    // The first row is a synthetic entry with no matricola and the doctor text
                    // "Tutti i medici". It carries the service code and unit, so selecting it
                    // passes the code check in SelezionaMedicoPrestazioneMethod like any doctor
                    // row.
                    Prestazioni _p1 = new Prestazioni();
                    _p1.codPrestazione = prestazioneSelect.codPrestazione;
                    _p1.codUnitaOp = prestazioneSelect.codUnitaOp;
                    _p1.desPrestazione = prestazioneSelect.desPrestazione;
                    _p1.importo = "N/D";
                    _p1.matricola = "";
                    _p1.medico = "Tutti i medici";
                    ListPrestazioneMedico.Add(_p1);
                    foreach (var item in listaFiltrataMedici)
                    {
                        ListPrestazioneMedico.Add(item);
                    }
                }
                IsVisiblePanelMedici = true;
                ReUPPanel(0);
                IsBusy = false;
            }
            catch (Exception e) { await DisplayAlertStatic.DisplayAllertCatch(e.Message, "Ricezione listamedici", true).ConfigureAwait(true); IsBusy = false; }
        }

        /// <summary>
        /// Fills the services panel for one doctor from the full entry list. The panel is cleared
        /// before filtering, so rows from a previous doctor never remain.
        /// </summary>
        public async void RicezioneListaPrestazioni(object MedicoSelezionato)
        {
            try
            {
                IsBusy = true;

                var medico = MedicoSelezionato as Medici;
                if (medico != null)
                {
                    ListMedicoPrestazione.Clear();
                    // The matricola must match the doctor's exactly, ignoring case.
                    var listaFiltrataPrestazioni = listaPrestazioniRicerca.Where(prestazione => string.Equals(prestazione.matricola, medico.matricola, StringComparison.OrdinalIgnoreCase));
                    foreach (var item in listaFiltrataPrestazioni)
                    {
                        ListMedicoPrestazione.Add(item);
                    }
                    TitoloPanelMedico = medico.cognome + " " + medico.nome;
                    // A doctor with no matching services gets a placeholder row. Its empty code
                    // makes SelezionaMedicoPrestazioneMethod ignore a tap on it.
                    if (ListMedicoPrestazione.Count == 0)
                    {
                        Prestazioni p = new Prestazioni();
                        p.desPrestazione = "NESSUNA PRESTAZIONE DISPONIBILE";
                        p.importo = "N/D";
                        p.codPrestazione = "";

                        ListMedicoPrestazione.Add(p);

                    }
                }
                IsVisiblePanelPrestazioni = true;
                ReUPPanel(0);
                IsBusy = false;
            }
            catch (Exception e) { await DisplayAlertStatic.DisplayAllertCatch(e.Message, "Ricezione listaprestazioni", true).ConfigureAwait(true); IsBusy = false; }
        }
        /// <summary>
        /// Stores the sorted doctors in listaMediciRicerca and appends them to the bound
        /// ListaMedici. On a service error, both lists stay as they were.
        /// </summary>
        private async Task RiceviListaMedici()
        {
            IsBusy = true;

            var response = await Connessioni.ListaMediciAlpi().ConfigureAwait(true);
            if (string.IsNullOrWhiteSpace(response.errore))
            {
                // Ordering by surname and then first name puts doctors who share a surname in
                // first-name order.
                listaMediciRicerca = new ObservableCollection<Medici>(response.data.OrderBy(i => i.cognome).ThenBy(i => i.nome));
                foreach (var medico in listaMediciRicerca)
                {
                    ListaMedici.Add(medico);
                }
            }
            else
            {
                await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
            }
            IsBusy = false;
        }
        private async Task RiceviListaPrestazioni()
        {
            IsBusy = true;
            // Asks for all services with no doctor argument. The entries carry the doctor's
            // matricola, so one service can come back once per doctor who offers it.
            var response = await Connessioni.ListaprestazioniAlpi(null, "tutte").ConfigureAwait(true);
            if (string.IsNullOrWhiteSpace(response.errore))
            {
                listaPrestazioniRicerca = new ObservableCollection<Prestazioni>(response.data.OrderBy(i => i.desPrestazione));
                // Rebuilt on each load so that it matches the de-duplicated ListaPrestazioni,
                // which search later copies back.
                _listaPrestazioniFiltrata = new ObservableCollection<Prestazioni>();
                foreach (var prestazione in listaPrestazioniRicerca)
                {
                    // Keeps only the first entry per code and description pair, so the service
                    // list shows each service once even when several doctors offer it.
                    if (!ListaPrestazioni.Any(prestazione2 => prestazione2.desPrestazione == prestazione.desPrestazione && prestazione2.codPrestazione == prestazione.codPrestazione))


                    {
                        // OrderBy is stable, so among entries with the same pair, the one kept is
                        // the one the service returned first. The other copies stay only in
                        // listaPrestazioniRicerca.
                        ListaPrestazioni.Add(prestazione);
                        _listaPrestazioniFiltrata.Add(prestazione);
                    }
                }
            }
            else
            {
                await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Blank text restores every doctor. Any other text keeps the doctors whose first name or
        /// surname contains it, with both sides lowercased. The result is set as a new collection
        /// in place of the bound one.
        /// </summary>
        public async void CercaMedico(string search)
        {
            if (listaMediciRicerca == null)
                return;
            if (string.IsNullOrWhiteSpace(search))
            {
                ListaMedici.Clear();
                foreach (var medico in listaMediciRicerca)
                {
                    ListaMedici.Add(medico);
                }
            }
            else if (search.Length >= 1)
            {
                ListaMedici.Clear();

                // Lowercasing both sides means, for example, that "ar" matches a surname
                // containing "Ar".
                ListaMedici = new ObservableCollection<Medici>(listaMediciRicerca.Where(medico => medico.nome.ToLower().Contains(search.ToLower()) || medico.cognome.ToLower().Contains(search.ToLower())));
            }
        }
        /// <summary>
        /// Same pattern as CercaMedico over the de-duplicated service list, matching either the
        /// code or the description. It returns early until the services have loaded.
        /// </summary>
        public async void CercaPrestazioni(string search)
        {
            if (_listaPrestazioniFiltrata == null)
                return;
            if (string.IsNullOrWhiteSpace(search))
            {
                ListaPrestazioni.Clear();
                // Builds a new collection from the de-duplicated list rather than refilling the
                // cleared one.
                ListaPrestazioni = new ObservableCollection<Prestazioni>(_listaPrestazioniFiltrata);
            }
            else if (search.Length >= 1)
            {
                ListaPrestazioni.Clear();
                ListaPrestazioni = new ObservableCollection<Prestazioni>(_listaPrestazioniFiltrata.Where(prestazione => prestazione.codPrestazione.ToLower().Contains(search.ToLower()) || prestazione.desPrestazione.ToLower().Contains(search.ToLower())));
            }
        }
        /// <summary>
        /// Only rows with a non-blank service code go on, which excludes the placeholder row. The
        /// confirmation page opens only when CiclaMese returns true, meaning every request in the
        /// chain succeeded.
        /// </summary>
        public async void SelezionaMedicoPrestazioneMethod(object appuntamentoSelezionato)
        {
            IsBusy = true;
            try
            {
                IsBusy = true;
                var appuntamento = appuntamentoSelezionato as Prestazioni;
                if (appuntamento != null && !string.IsNullOrWhiteSpace(appuntamento.codPrestazione))
                {
                    ObservableCollection<PrenotazioneAlpi> test = new ObservableCollection<PrenotazioneAlpi>();
                    // Today is formatted as dd/MM/yy in the Italian culture, the same format that
                    // CiclaMese parses and passes on to its recursive calls.
                    if (await CiclaMese(DateTime.Today.ToString("dd/MM/yy", new System.Globalization.CultureInfo("it-IT", false)), test, appuntamento).ConfigureAwait(true))
                    {
                        var page = new Views.Prenotazione.ALPI.ConfermaPrenotazioneALPI();
                        var ViewModel = new ConfermaPrenotazioneALPIViewModel(test, appuntamento);
                        page.BindingContext = ViewModel;
                        await App.Current.MainPage.Navigation.PushAsync(page).ConfigureAwait(true);
                    }
                }
                IsBusy = false;
            }
            catch (Exception e) { await DisplayAlertStatic.DisplayAllertCatch(e.Message, "SelezionaMedicoPrestazioneMethod", true).ConfigureAwait(true); IsBusy = false; }
        }


        /// <summary>
        /// Gathers proposals for the current month by querying from the given date and then from
        /// each later Monday of the month in turn, appending the results to test as it goes.
        /// </summary>
        private async Task<bool> CiclaMese(string data, ObservableCollection<PrenotazioneAlpi> test, Prestazioni appuntamento)
        {
            DateTime now = DateTime.Today;
            DateTime start = new DateTime(now.Year, now.Month, 1);

            List<DateTime> lista = new List<DateTime>();

            // Collects every Monday of the current calendar month, counting from its first day.
            for (int i = 0; i < DateTime.DaysInMonth(now.Year, now.Month); i++)
            {
                if (start.AddDays(i).DayOfWeek == DayOfWeek.Monday)
                {
                    lista.Add(start.AddDays(i));
                }
            }

            System.Globalization.CultureInfo myCI = new System.Globalization.CultureInfo("it-IT", false);
            DateTime prossimeDate = Convert.ToDateTime(data, myCI);
            // Each call asks for proposals starting at data. Only items whose month number equals
            // data's month are kept; the year is not compared.
            var response = await Connessioni.ProposteALPI(appuntamento, data).ConfigureAwait(true);
            if (string.IsNullOrWhiteSpace(response.errore))
            {
                foreach (var item in response.data)
                {
                    if (Convert.ToDateTime((item.data), myCI).Month == prossimeDate.Month)
                    {
                        test.Add(item);

                    }
                }
            }
            else
            {
                // An error at any level stops the chain and returns false through every level.
                // Items already added stay in test, but the caller then skips navigation.
                await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
                return false;
            }

            // Recurses from the first Monday after data, so each level moves at least one day
            // forward, and the chain ends with true when no later Monday is left. Example: today
            // is the 12th and the month's Mondays fall on the 3rd, 10th, 17th, 24th and 31st, so
            // requests start from the 12th, 17th, 24th and 31st.
            foreach (var item2 in lista)
            {
                if (item2 > prossimeDate)
                {
                    return await CiclaMese(item2.ToString("dd/MM/yy", myCI), test, appuntamento).ConfigureAwait(true);
                }
            }
            return true;
        }
        #endregion
    }
}
