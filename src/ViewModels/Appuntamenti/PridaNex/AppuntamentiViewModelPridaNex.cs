/*
 * Fetches a contact's bookings from the PridaNex service and shapes them for the appointment
 * screens. Each prescription gets its earliest appointment date and the list is sorted by it,
 * while a flat collection keeps only the appointments on the soonest date. Contacts are loaded
 * first: when there are none the main user is chosen automatically, otherwise a tapped contact or
 * the one passed to the constructor drives the fetch. The chosen user, held in utenzaSelezionata,
 * is reused by the cancel, cedolino download and calendar commands, which act on one prescription
 * item. The detail page passed in is told when to show or hide its empty-list placeholder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Ical.Net;
using Ical.Net.CalendarComponents;
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.Utenze;
using AlleLin.Models.Calendario;
using AlleLin.Models.ResponseConnessioni.PridaNex;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.StaticClass;
using AlleLin.Models.StruttureResources;
using AlleLin.Models.BooleanDiControllo;
using AlleLin.Services;
using Xamarin.Essentials;
using Permissions = Xamarin.Essentials.Permissions;
using AlleLin.Views.Appuntamenti;
using AlleLin.Views.Appuntamenti.PridaNex;
using Ical.Net.DataTypes;

namespace AlleLin.ViewModels.Appuntamenti.PridaNex
{
    public class AppuntamentiViewModelPridaNex : AppuntamentiViewModelBase
    {
        /// <summary>
        /// Appointments of the prescription opened in the detail view, filled by
        /// ViewDetailsAppointment.
        /// </summary>
        private List<ListAppuntamentiPridaNex> _listaInformazioniAppuntamento = new List<ListAppuntamentiPridaNex>();
        /// <summary>
        /// Flat collection of the appointments on the soonest date across all prescriptions,
        /// rebuilt in place on each fetch.
        /// </summary>
        private ObservableCollection<ListAppuntamentiPridaNex> _listaProssimiAppuntamenti = new ObservableCollection<ListAppuntamentiPridaNex>();
        /// <summary>
        /// Prescriptions as returned by the service, each with its own appuntamenti list; reordered
        /// by earliest appointment after a fetch.
        /// </summary>
        private List<ResponseAppuntamentiPridaNex> _listaImpegnativa = new List<ResponseAppuntamentiPridaNex>();
        private List<ListAppuntamenti> _listaAppuntamenti = new List<ListAppuntamenti>();

        /// <summary>
        /// Wires every command, then either loads appointments for the given contact or just loads
        /// the contact list and waits for a tap.
        /// </summary>
        public AppuntamentiViewModelPridaNex(AppuntamentoInDettaglio pageAppInDettaglio, object contattoselezionato = null)
        {
            appInDettaglioPage = pageAppInDettaglio;
            SelezionaContattoAppuntamento = new Command(GoPageAppuntamenti);
            VisualizzaDettagliAppuntamento = new Command(ViewDetailsAppointment);       
            ScaricaCedolino = new Command(ScaricaCedolinoMetod);
            CambioOperatoreCommand = new Command(CambioOperatoreMetod);
            eliminaAppuntamento = new Command(eliminaAppuntamentoMetod);
            AggiungiAlCalendarioCommand = new Command(AggiuntaAlCalendarioMethod);
            if (contattoselezionato != null)
            {
                ContattoSelezionato = contattoselezionato as DatiUtenza;
                IsVisibleBackSelezionatoContatto = false;
                // Runs off the calling thread; contacts are awaited first so the contact list is
                // filled before the chosen contact's appointments are requested.
                Task.Run(async () =>
                {
                    await RicezioneContatti().ConfigureAwait(true);
                    RicezioneAppuntamenti(ContattoSelezionato);
                    // The change-operator button stays hidden for the main user, matched by fiscal
                    // code, and for other contacts it follows the cambioOperatoreIsEnable switch.
                    if (ContattoSelezionato.ConfrontoCodiceFiscale(DatiContatti.UtenzaPrincipale))
                    {
                        IsVisibleCambioOp = false;                        
                    }
                    else
                    {
                        if (IsEnableServizi.cambioOperatoreIsEnable) IsVisibleCambioOp = true;
                        else IsVisibleCambioOp = false;
                    }
                });
            }
            else
            {
                // Started without awaiting, so the constructor returns before the contacts arrive.
                RicezioneContatti();
            }
        }

        public ObservableCollection<ListAppuntamentiPridaNex> ListaProssimiAppuntamenti
        {
            get { return _listaProssimiAppuntamenti; }
            set
            {
                _listaProssimiAppuntamenti = value;
                NotifyPropertyChanged(nameof(ListaProssimiAppuntamenti));
            }
        }

        public bool IsVisibleCambioOp
        {
            get { return _isVisibleCambioOp; }
            set{_isVisibleCambioOp = value; NotifyPropertyChanged(nameof(IsVisibleCambioOp));}
        }

        public List<ListAppuntamentiPridaNex> ListaInformazioniAppuntamento
        {
            get { return _listaInformazioniAppuntamento; }
            set
            {
                _listaInformazioniAppuntamento = value;
                NotifyPropertyChanged(nameof(ListaInformazioniAppuntamento));
            }
        }

        public List<ResponseAppuntamentiPridaNex> ListaImpegnativa
        {
            get { return _listaImpegnativa; }
            set
            {
                _listaImpegnativa = value;
                NotifyPropertyChanged(nameof(ListaImpegnativa));
            }
        }

        public List<ListAppuntamenti> ListaAppuntamenti
        {
            get { return _listaAppuntamenti; }
            set
            {
                _listaAppuntamenti = value;
                NotifyPropertyChanged(nameof(ListaAppuntamenti));
            }
        }

        /// <summary>
        /// Fills the contact list; with no contacts, the main user becomes both the user used for
        /// service calls and the one shown, and their appointments are loaded at once.
        /// </summary>
        public async Task RicezioneContatti()
        {
            await RiempiListaContatti().ConfigureAwait(true);

            if (DatiContatti.ListaContatti.Count == 0)
            {
                utenzaSelezionata = DatiContatti.UtenzaPrincipale;//qui per trovare gli appuntamenti del paziente
                ContattoSelezionato = DatiContatti.UtenzaPrincipale;//qui per visualizzare gli appuntamenti del paziente
                RicezioneAppuntamenti(DatiContatti.UtenzaPrincipale);
            }
        }

        /// <summary>
        /// Handles a tap in the Syncfusion contact list: the tapped row's ItemData is the contact,
        /// whose appointments are then loaded with the same button-visibility rule as the
        /// constructor.
        /// </summary>
        public void GoPageAppuntamenti(object utenteSelezionato)
        {
            if (utenteSelezionato != null)
            {
                var contattoCliccato = utenteSelezionato as Syncfusion.ListView.XForms.ItemTappedEventArgs;
                ContattoSelezionato = contattoCliccato.ItemData as DatiUtenza;
                RicezioneAppuntamenti(ContattoSelezionato);
                if (ContattoSelezionato.ConfrontoCodiceFiscale(DatiContatti.UtenzaPrincipale))
                {
                    IsVisibleCambioOp = false;
                }
                else
                {
                    if (IsEnableServizi.cambioOperatoreIsEnable) IsVisibleCambioOp = true;
                    else IsVisibleCambioOp = false;
                }
            }
        }

        /// <summary>
        /// async void, so callers cannot await it or see its exceptions; every failure is caught
        /// here and shown as an alert, and IsBusy is cleared on each path.
        /// </summary>
        public async void RicezioneAppuntamenti(DatiUtenza Selezione)
        {
            try
            {
                // Stored first so that later cancel, download and calendar commands act on this
                // user.
                utenzaSelezionata = Selezione;
                IsBusy = true;
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    appInDettaglioPage.rimuoviVisualizzaNoItem();
                }).ConfigureAwait(true);

                // ConfigureAwait(false) lets the rest run off the main thread, which is why the
                // list filling does its UI work through InvokeOnMainThreadAsync.
                var ricezione = await Connessioni.ListaAppuntamentiPridaNex(Selezione).ConfigureAwait(false);

                // A blank errore means success; otherwise the service's message is shown and the
                // lists are left as they were.
                if (string.IsNullOrWhiteSpace(ricezione.errore))
                {
                    var lista = ricezione.data;
                    RiempimentoListaAppuntamenti(lista);
                }
                else
                {
                    await DisplayAlertStatic.DisplayAllertMessage(ricezione.errore, true).ConfigureAwait(true);
                }

                IsBusy = false;
            }
            catch (Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, nameof(RicezioneAppuntamenti), false).ConfigureAwait(true);
                IsBusy = false;
            }
        }

        /// <summary>
        /// With no prescriptions, the lists are hidden and the placeholder shown. Otherwise all UI
        /// changes run on the main thread: earliest dates are computed, prescriptions sorted and
        /// the soonest appointments kept.
        /// </summary>
        public async void RiempimentoListaAppuntamenti(List<ResponseAppuntamentiPridaNex> listaAppuntamenti)
        {
            ListaImpegnativa = listaAppuntamenti;
            if (listaAppuntamenti.Count != 0)
            {
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    // Removes the previous contact's entries before adding the new ones.
                    if (ListaProssimiAppuntamenti.Count != 0) ListaProssimiAppuntamenti.Clear();

                    appInDettaglioPage.rimuoviVisualizzaNoItem();
                    IsVisibleListaApp = true;
                    IsVisibleStackSuperiore = true;
                    if (ListaImpegnativa.Count == 0)
                    {
                        IsVisibleStackSuperiore = false;
                        appInDettaglioPage.VisualizzaNoItem();
                    }
                    IsBusy = false;

                    // Dates are parsed as Italian day/month/year, so "05/06/2030" means 5 June
                    // 2030.
                    CultureInfo cultures = CultureInfo.CreateSpecificCulture("it-IT");

                    for (int i = 0; i < ListaImpegnativa.Count; i++)
                    {
                        for (int j = 0; j < ListaImpegnativa[i].appuntamenti.Count; j++)
                        {
                            // A date that is unset or already past is replaced by the current
                            // appointment, and an earlier appointment replaces a later one.
                            // Example: "10/06/2030" then "05/06/2030" ends at 5 June. Once a past
                            // date is stored, the next appointment always overwrites it.
                            if (string.IsNullOrWhiteSpace(ListaImpegnativa[i].dataPrimoAppuntamento.ToString()) || ListaImpegnativa[i].dataPrimoAppuntamento < DateTime.Now)
                            {
                                ListaImpegnativa[i].dataPrimoAppuntamento = DateTime.Parse(ListaImpegnativa[i].appuntamenti[j].dataAppuntamento, cultures);
                            }
                            else if(DateTime.Parse(ListaImpegnativa[i].appuntamenti[j].dataAppuntamento, cultures) < ListaImpegnativa[i].dataPrimoAppuntamento)
                            {
                                ListaImpegnativa[i].dataPrimoAppuntamento = DateTime.Parse(ListaImpegnativa[i].appuntamenti[j].dataAppuntamento, cultures);
                            }

                            // Adds straight to the backing collection, which is the same instance
                            // the property exposes.
                            _listaProssimiAppuntamenti.Add(ListaImpegnativa[i].appuntamenti[j]);

                        }

                    }


                    // Assigned through the setter so bound views are notified of the new order.
                    ListaImpegnativa = ListaImpegnativa.OrderBy(e => e.dataPrimoAppuntamento).ToList();

                    // Sorted by parsed date, so lista[0] is the soonest appointment.
                    List<ListAppuntamentiPridaNex> lista = ListaProssimiAppuntamenti.OrderBy(e => DateTime.Parse(e.dataAppuntamento, cultures)).ToList();

                    // Keeps lista[0] and only the entries whose dataAppuntamento text equals it;
                    // i-- retries the same slot after a removal. Example: [A, A, B, C] becomes [A,
                    // A].
                    for (int i = 0; i < lista.Count; i++)
                    {
                        if (i + 1 < lista.Count)
                        {
                            if (lista[0].dataAppuntamento != lista[i + 1].dataAppuntamento)
                            {
                                lista.RemoveAt(i + 1);
                                i--;
                            }
                        }
                    }

                    // Cleared and refilled instead of replaced, so bound views keep the same
                    // collection instance and get per-item change events.
                    ListaProssimiAppuntamenti.Clear();
                    for (int i = 0; i < lista.Count; i++)
                    {
                        ListaProssimiAppuntamenti.Add(lista[i]);
                    }

                }).ConfigureAwait(true);
                IsVisibleBackSelezionatoContatto = false;
            }
            else
            {
                // An empty result hides the list and header and shows the page's no-item
                // placeholder.
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    IsVisibleStackSuperiore = false;
                    IsVisibleListaApp = false;
                    IsVisibleBackSelezionatoContatto = false;
                    appInDettaglioPage.VisualizzaNoItem();
                }).ConfigureAwait(true);
                IsBusy = false;
            }
        }

        /// <summary>
        /// For a tapped prescription, marks which appointments have a note, exposes them in
        /// ListaInformazioniAppuntamento and opens the detail page bound to this view model; any
        /// exception silently ends the command.
        /// </summary>
        public void ViewDetailsAppointment(object appuntamentoSelezionato)
        {
            try
            {
                if (appuntamentoSelezionato != null)
                {
                    if (appuntamentoSelezionato is ResponseAppuntamentiPridaNex appuntamento)
                    {
                        for ( int i = 0; i < appuntamento.appuntamenti.Count; i++ )
                        {
                            // booleanNota is true only when the note has non-blank text.
                            if (string.IsNullOrWhiteSpace(appuntamento.appuntamenti[i].nota))
                            {
                                appuntamento.appuntamenti[i].booleanNota = false;
                            }
                            else
                            {
                                appuntamento.appuntamenti[i].booleanNota = true;
                            }
                        }
                        ListaInformazioniAppuntamento = appuntamento.appuntamenti;                    

                        var informazioniappuntamento = new InformazioniAppuntamentoPridaNex(appuntamento, ContattoSelezionato)
                        {
                            BindingContext = this
                        };
                        Application.Current.MainPage.Navigation.PushAsync(informazioniappuntamento);
                    }
                }
            }
            catch (Exception)
            {
                return;
            }

        }

        /// <summary>
        /// Cancellation is offered only when abilitaAnnullamento is set. For prescriptions issued
        /// more than 30 days ago an extra pre_annullamento question must be answered yes first;
        /// parse or other failures end the command silently.
        /// </summary>
        public async void eliminaAppuntamentoMetod(object appuntamentoSelezionato)
        {
            try
            {
                if (appuntamentoSelezionato is ResponseAppuntamentiPridaNex appuntamento)
                {
                    CultureInfo cultures = CultureInfo.CreateSpecificCulture("it-IT");

                    DateTime dataEmissione = DateTime.Parse(appuntamento.dataEmissioneRicetta, cultures);

                    // Example: issued on 1 March and checked on 5 April gives 35 days, so the
                    // extra question is asked; exactly 30 days does not count.
                    bool attivoPiu30 = (DateTime.Today - dataEmissione).TotalDays > 30;

                    if (appuntamento.abilitaAnnullamento)
                    {
                        if (!attivoPiu30)
                        {
                            eliminazioneMethod(appuntamento);
                        }
                        else
                        {
                            if (await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.pre_annullamento, true))
                            {
                                eliminazioneMethod(appuntamento);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Asks for confirmation naming the prescription's nre, then cancels it for
        /// utenzaSelezionata. On success the service message is shown and the top page is popped;
        /// otherwise its error is shown.
        /// </summary>
        public async void eliminazioneMethod(ResponseAppuntamentiPridaNex appuntamento)
        {
            if (await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.AnnullamentoPrenotazioneDomanda + appuntamento.nre + "?", true).ConfigureAwait(true))
            {
                IsBusy = true;
                try
                {
                    IsBusy = true;
                    var ricezione = await Connessioni.annullaImpegnativaPridaNex(appuntamento, utenzaSelezionata).ConfigureAwait(true);
                    if (string.IsNullOrWhiteSpace(ricezione.errore))
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(ricezione.data, false).ConfigureAwait(true);
                        await Application.Current.MainPage.Navigation.PopAsync().ConfigureAwait(true);
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(ricezione.errore, true).ConfigureAwait(true);
                    }
                    IsBusy = false;
                }
                catch (Exception e)
                {
                    await DisplayAlertStatic.DisplayAllertCatch(e.Message, nameof(eliminaAppuntamentoMetod), false).ConfigureAwait(true);
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Checks storage write permission and requests it only when the status is Denied, then
        /// asks the service for the cedolino whatever the request returned. Only errors are
        /// reported here.
        /// </summary>
        public async void ScaricaCedolinoMetod(object appuntamentoSelezionato)
        {
            IsBusy = true;
            try
            {
                if (await Permissions.CheckStatusAsync<Permissions.StorageWrite>().ConfigureAwait(true) == PermissionStatus.Denied)
                {
                    await Permissions.RequestAsync<Permissions.StorageWrite>().ConfigureAwait(true);
                }

                IsBusy = true;
                var ricezione = await Connessioni.ScaricaIlCedolinoPridaNex(appuntamentoSelezionato as ResponseAppuntamentiPridaNex, utenzaSelezionata).ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(ricezione.errore))
                {
                    await DisplayAlertStatic.DisplayAllertMessage(ricezione.errore, true).ConfigureAwait(true);
                }
                IsBusy = false;
            }
            catch (Exception e)
            {
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, nameof(ScaricaCedolinoMetod), false).ConfigureAwait(true);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Builds an iCalendar with one event per appointment of the prescription. On iOS it asks
        /// for calendar access first and saves each event through IEventIOS; elsewhere the calendar
        /// is handed to DownloadClass.
        /// </summary>
        public async void AggiuntaAlCalendarioMethod(object appuntamentoSelezionato)
        {
            var appuntamento = appuntamentoSelezionato as ResponseAppuntamentiPridaNex;
            var calendar = new Ical.Net.Calendar();

            if (Device.RuntimePlatform == "iOS")
            {
                await DependencyService.Get<IEventIOS>().Request().ConfigureAwait(true);
            }

            // One alarm shared by all events; start times are date-only, so the event starts at
            // midnight and -15 hours fires at 09:00 the day before.
            var alarm = new Alarm
            {
                Summary = "Hai un appuntamento domani",
                Action = "DISPLAY",
                Trigger = new Ical.Net.DataTypes.Trigger(Ical.Net.DataTypes.Duration.FromHours(-15))
            };

            // With a null or wrong-typed argument no events are added, so the iOS loop below does
            // nothing.
            if (appuntamento != null)
            {
                for (int i = 0; i < appuntamento.appuntamenti.Count; i++)
                {
                    calendar.Events.Add(new CalendarEvent
                    {
                        Summary = "Appuntamento " + appuntamento.appuntamenti[i].desPrestazione,
                        Class = "PUBLIC",
                        Status = "CONFIRMED",
                        Alarms = { alarm },
                        Location = appuntamento.appuntamenti[i].desStruttura + " " + appuntamento.appuntamenti[i].desAmbulatorio + " " + StruttureResources.strutturaPreferita.nomeStruttura,
                        Created = new CalDateTime(DateTime.UtcNow),
                        Description = appuntamento.appuntamenti[i].desPrestazione + " " + appuntamento.appuntamenti[i].ambulatorio.descrizione,
                        Start = new CalDateTime(DateOnly.FromDateTime(Convert.ToDateTime(appuntamento.appuntamenti[i].dataAppuntamento, StaticVariable.cultureInfo))),
                        Uid = Guid.NewGuid().ToString(),
                    });
                }
            }
            if (Device.RuntimePlatform == "iOS")
            {
                for (int i = 0; i < calendar.Events.Count; i++)
                {
                    // Event i was built from appointment i in the same order, so the indexes
                    // match; start and end are both the appointment's own date and time.
                    await DependencyService.Get<IEventIOS>().SaveAndView(Convert.ToDateTime(appuntamento.appuntamenti[i].dataAppuntamento, StaticVariable.cultureInfo), Convert.ToDateTime(appuntamento.appuntamenti[i].dataAppuntamento, StaticVariable.cultureInfo), calendar.Events[i].Summary, calendar.Events[i].Description, calendar.Events[i].Location).ConfigureAwait(true);
                }
            }
            else
            {
                await DownloadClass.AggiungiAlCalendario(calendar, appuntamento).ConfigureAwait(true);
            }
        }
        
    }
}
