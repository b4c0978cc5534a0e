/*
 * View model for the ASL appointments screen. It loads a contact's bookings through
 * Services.Connessioni, shapes them for display, and backs the commands for details, cancellation,
 * receipt download and calendar export. Loading starts from a contact passed to the constructor or
 * from a contact tapped in a list. It then runs through RicezioneAppuntamenti into
 * RiempimentoListaAppuntamenti, which rebuilds ListaImpegnativa and ListaProssimiAppuntamenti on
 * the main thread. utenzaSelezionata is set on every load and is the account sent with later
 * cancellation and download requests, so those commands expect a load to have happened first. The
 * instance also becomes the binding context of the detail page it pushes.
 */
using AlleLin.Models;
using AlleLin.Models.ResponseConnessioni.Asl;
using Ical.Net;
using Ical.Net.CalendarComponents;
using Ical.Net.DataTypes;
using Ical.Net.Proxies;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Appuntamenti.ASL
{
    public class AppuntamentiViewModelAsl : AppuntamentiViewModelBase
    {
        #region Variabili 
        private int _SizeIndicatore;
        private int _indicatore;
        List<ListAppuntamentiAsl> _listaInformazioniAppuntamento = new List<ListAppuntamentiAsl>();
        /// <summary>
        /// Backing store of ListaProssimiAppuntamenti. RiempimentoListaAppuntamenti adds to this
        /// field directly, so it fills the collection the view sees only while the property still
        /// holds this same instance.
        /// </summary>
        ObservableCollection<ListAppuntamentiAsl> _listaProssimiAppuntamenti = new ObservableCollection<ListAppuntamentiAsl>();
        public List<ResponseAppuntamentiAsl> _listaImpegnativa = new List<ResponseAppuntamentiAsl>();
        List<Models.ResponseConnessioni.WebHospital.ListAppuntamenti> _listaAppuntamenti = new List<Models.ResponseConnessioni.WebHospital.ListAppuntamenti>();
        #endregion

        #region get; set;
        public int Indicatore
        {
            get => _indicatore;
            set
            {
                _indicatore = value;
                NotifyPropertyChanged(nameof(Indicatore));
            }
        }
        public int SizeIndicatore
        {
            get => _SizeIndicatore;
            set
            {
                _SizeIndicatore = value;
                NotifyPropertyChanged(nameof(SizeIndicatore));
            }
        }
        /// <summary>
        /// Like the other setters here, this raises the change notification on every assignment,
        /// even when the value is the same.
        /// </summary>
        public ObservableCollection<ListAppuntamentiAsl> ListaProssimiAppuntamenti { get => _listaProssimiAppuntamenti; set { _listaProssimiAppuntamenti = value; NotifyPropertyChanged(nameof(ListaProssimiAppuntamenti)); } }
        public List<ListAppuntamentiAsl> ListaInformazioniAppuntamento { get => _listaInformazioniAppuntamento; set { _listaInformazioniAppuntamento = value; NotifyPropertyChanged(nameof(ListaInformazioniAppuntamento)); } }
        public List<ResponseAppuntamentiAsl> ListaImpegnativa { get => _listaImpegnativa; set { _listaImpegnativa = value; NotifyPropertyChanged(nameof(ListaImpegnativa)); } }
        public List<Models.ResponseConnessioni.WebHospital.ListAppuntamenti> ListaAppuntamenti { get => _listaAppuntamenti; set { _listaAppuntamenti = value; NotifyPropertyChanged(nameof(ListaAppuntamenti)); } }
        #endregion

        #region Constructor
        /// <summary>
        /// Costruttore per la classe
        /// </summary>
        /// <param name="pageAppInDettaglio"></param>
        /// <param name="contattoselezionato"></param>
        public AppuntamentiViewModelAsl(Views.Appuntamenti.AppuntamentoInDettaglio pageAppInDettaglio, object contattoselezionato = null)
        {
            // The page is kept so the loading code can call its rimuoviVisualizzaNoItem and
            // VisualizzaNoItem methods to switch its empty-state display.
            appInDettaglioPage = pageAppInDettaglio;
            SelezionaContattoAppuntamento = new Command(GoPageAppuntamenti);
            AggiungiAlCalendarioCommand = new Command(AggiuntaAlCalendarioMethod);
            VisualizzaDettagliAppuntamento = new Command(ViewDetailsAppointment);
            ScaricaCedolino = new Command(ScaricaCedolinoMetod);
            eliminaAppuntamento = new Command(eliminaAppuntamentoMetod);
            // With a preselected contact, the contact picker's back button is hidden and that
            // contact's appointments load at once. Without one, only the contact list loads, and
            // appointments wait for a tap unless RicezioneContatti falls back to the main account.
            if (contattoselezionato != null)
            {
                ContattoSelezionato = contattoselezionato as Models.Utenze.DatiUtenza;
                IsVisibleBackSelezionatoContatto = false;
                // The contacts must be loaded before the appointments, so the two steps run in
                // sequence on a pool thread. When the contact list comes back empty,
                // RicezioneContatti sets ContattoSelezionato to the main account, and the next
                // line then loads that account.
                Task.Run(async () =>
                {
                    await RicezioneContatti().ConfigureAwait(true);
                    RicezioneAppuntamenti(ContattoSelezionato);
                    // The operator-change option is hidden for the main account itself and when
                    // the service flag turns it off; it is shown only for another contact with the
                    // service enabled.
                    if (ContattoSelezionato.ConfrontoCodiceFiscale(Models.StaticClass.DatiContatti.UtenzaPrincipale))
                    {
                        IsVisibleCambioOp = false;
                    }
                    else if (Models.BooleanDiControllo.IsEnableServizi.cambioOperatoreIsEnable == false)
                    {
                        IsVisibleCambioOp = false;
                    }
                    else
                    {
                        IsVisibleCambioOp = true;
                    }

                });

            }
            else
            {
                // Not awaited: the constructor returns while the contact list is still being
                // filled.
                RicezioneContatti();
            }

        }
        #endregion

        #region Metodi

        /// <summary>
        /// Metodo per la ricezione dei contatti
        /// </summary>
        /// <returns></returns>
        public async Task RicezioneContatti()
        {
            await RiempiListaContatti().ConfigureAwait(true);
            // With no extra contacts there is nothing to choose from, so the main account becomes
            // both the selected contact and the request account, and its appointments load
            // directly.
            if (Models.StaticClass.DatiContatti.ListaContatti.Count == 0)
            {
                utenzaSelezionata = Models.StaticClass.DatiContatti.UtenzaPrincipale;
                ContattoSelezionato = Models.StaticClass.DatiContatti.UtenzaPrincipale;
                RicezioneAppuntamenti(Models.StaticClass.DatiContatti.UtenzaPrincipale);
            }

        }

        /// <summary>
        /// Per selezionare contatti presenti in lista
        /// </summary>
        /// <param name="utenteSelezionato"></param>
        public void GoPageAppuntamenti(object utenteSelezionato)
        {
            if (utenteSelezionato != null)
            {

                // The command parameter is the list view's tap event, and ItemData is the tapped
                // contact. Any other parameter type makes t null, and the next line throws.
                Syncfusion.ListView.XForms.ItemTappedEventArgs t = utenteSelezionato as Syncfusion.ListView.XForms.ItemTappedEventArgs;
                ContattoSelezionato = t.ItemData as Models.Utenze.DatiUtenza;
                RicezioneAppuntamenti(ContattoSelezionato);
            }
        }

        /// <summary>
        /// Metodo per la ricezione degli appuntamenti e di consequenza lanciare il metodo per la visualizzazione sulla pagina
        /// </summary>
        /// <param name="Selezione"></param>
        public async void RicezioneAppuntamenti(Models.Utenze.DatiUtenza Selezione)
        {
            try
            {
                // Stored before the request so that later cancel and download calls use the same
                // account as the list shown.
                utenzaSelezionata = Selezione;
                IsBusy = true;

                // The empty-state view is cleared before the request so it does not stay on screen
                // while new data arrives.
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    appInDettaglioPage.rimuoviVisualizzaNoItem();
                }).ConfigureAwait(true);

                // ConfigureAwait(false) lets the code after this request run off the UI thread.
                // That is why RiempimentoListaAppuntamenti marshals its UI work back with
                // InvokeOnMainThreadAsync.
                Response<List<ResponseAppuntamentiAsl>> ricezione = await Services.Connessioni.ListaAppuntamentiAsl(Selezione).ConfigureAwait(false);
                if (string.IsNullOrWhiteSpace(ricezione.errore))
                {
                    List<ResponseAppuntamentiAsl> response = ricezione.data;
                    // RiempimentoListaAppuntamenti is async void and is not awaited, so IsBusy
                    // below can turn false before the lists are filled. The filling method clears
                    // IsBusy again when it finishes.
                    RiempimentoListaAppuntamenti(response);

                }
                else
                {
                    await Services.DisplayAlertStatic.DisplayAllertMessage(ricezione.errore, true).ConfigureAwait(true);
                }
                IsBusy = false;
            }
            catch (Exception e)
            {
                await Services.DisplayAlertStatic.DisplayAllertCatch(e.Message, "RicezioneAppuntamenti", false).ConfigureAwait(true);
                IsBusy = false;
            }

        }

        /// <summary>
        /// Metodo per la visualizzazione degli appuntamenti
        /// </summary>
        /// <param name="listaAppuntamenti"></param>
        public async void RiempimentoListaAppuntamenti(List<ResponseAppuntamentiAsl> listaAppuntamenti)
        {

            // ListaImpegnativa is replaced even when the new list is empty, so an old result never
            // stays bound after an empty reload.
            ListaImpegnativa = listaAppuntamenti;
            if (listaAppuntamenti.Count != 0)
            {
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    // Cleared first so that appointments from a previous contact or load do not
                    // mix with the new ones.
                    if (ListaProssimiAppuntamenti.Count != 0)
                    {
                        ListaProssimiAppuntamenti.Clear();
                    }
                    appInDettaglioPage.rimuoviVisualizzaNoItem();
                    IsVisibleListaApp = true;
                    IsVisibleStackSuperiore = true;
                    if (ListaImpegnativa.Count == 0)
                    {
                        IsVisibleStackSuperiore = false;
                        appInDettaglioPage.VisualizzaNoItem();
                    }
                    // The it-IT culture makes DateTime.Parse read dataAppuntamento as
                    // day/month/year.
                    CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture("it-IT");
                    for (int i = 0; i < ListaImpegnativa.Count; i++)
                    {
                        for (int w = 0; w < ListaImpegnativa[i].appuntamenti.Count; w++)
                        {
                            // The earliest upcoming date per booking is worked out from its
                            // appointments. It is overwritten when unset (its text is blank) or
                            // already past, and otherwise only by an earlier date. For example,
                            // with 20/05 then 15/05 (both future), it becomes 20/05 and then
                            // 15/05. A past value is always replaced by the next appointment's
                            // date.
                            if (string.IsNullOrWhiteSpace(ListaImpegnativa[i].dataPrimoAppuntamento.ToString()) || ListaImpegnativa[i].dataPrimoAppuntamento < DateTime.Now)
                            {
                                ListaImpegnativa[i].dataPrimoAppuntamento = DateTime.Parse(ListaImpegnativa[i].appuntamenti[w].dataAppuntamento, cultureInfo);
                            }
                            else if (DateTime.Parse(ListaImpegnativa[i].appuntamenti[w].dataAppuntamento, cultureInfo) < ListaImpegnativa[i].dataPrimoAppuntamento)
                            {
                                ListaImpegnativa[i].dataPrimoAppuntamento = DateTime.Parse(ListaImpegnativa[i].appuntamenti[w].dataAppuntamento, cultureInfo);
                            }
                            _listaProssimiAppuntamenti.Add(ListaImpegnativa[i].appuntamenti[w]);
                        }
                        
                    }

                    // The sort puts the bookings whose next appointment comes soonest first.
                    // Because it assigns through the property, the view is notified of the
                    // reordered list.
                    ListaImpegnativa = ListaImpegnativa.OrderBy(e => e.dataPrimoAppuntamento).ToList();
                    var concatenatedList = _listaProssimiAppuntamenti.OrderBy(e => DateTime.Parse(e.dataAppuntamento, cultureInfo)).ToList();
                    for (int i = 0; i < concatenatedList.Count; i++)
                    {
                        // Every entry whose date text differs from the first (earliest) entry is
                        // removed, and i-- rechecks the entry that slides into that slot. For
                        // dates A, A, B, C, B and C are dropped and A, A remain, so the "next
                        // appointments" list keeps only the appointments on the earliest date. The
                        // comparison is on the raw strings.
                        if ((i + 1) < concatenatedList.Count && concatenatedList[0].dataAppuntamento != concatenatedList[i + 1].dataAppuntamento)
                        {
                            concatenatedList.RemoveAt(i + 1);
                            i--;
                        }
                    }
                    // The ObservableCollection is rebuilt item by item rather than replaced, so
                    // the bound list view receives add notifications on the same instance.
                    ListaProssimiAppuntamenti.Clear();
                    for(int i = 0; i < concatenatedList.Count; i++)
                    {
                        ListaProssimiAppuntamenti.Add(concatenatedList[i]);
                    }
                    IsVisibleBackSelezionatoContatto = false;
                    IsBusy = false;
                }).ConfigureAwait(true);
            }
            else
            {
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
        /// Metodo per la visualizzazione dei dettagli da un appuntamento
        /// </summary>
        /// <param name="appuntamentoSelezionato"></param>
        public void ViewDetailsAppointment(object appuntamentoSelezionato)
        {
            try
            {
                if (appuntamentoSelezionato != null)
                {
                    // Only a booking object opens the details page; any other parameter does
                    // nothing.
                    if (appuntamentoSelezionato as ResponseAppuntamentiAsl is ResponseAppuntamentiAsl t)
                    {
                        for (int i = 0; i < t.appuntamenti.Count; i++)
                        {
                            // booleanNota records whether each appointment has a non-blank note,
                            // for the details view to use.
                            if (string.IsNullOrWhiteSpace(t.appuntamenti[i].nota))
                            {
                                t.appuntamenti[i].booleanNota = false;
                            }
                            else
                            {
                                t.appuntamenti[i].booleanNota = true;
                            }
                        }
                        ListaInformazioniAppuntamento = t.appuntamenti;

                        // The details page shares this view model as its BindingContext, so its
                        // commands (cancel, download, calendar) run on this same instance and use
                        // utenzaSelezionata.
                        Views.Appuntamenti.ASL.InformazioniAppuntamentoASL r = new Views.Appuntamenti.ASL.InformazioniAppuntamentoASL(t, ContattoSelezionato);
                        r.BindingContext = this;
                        // PushAsync is not awaited, so the method returns before navigation
                        // completes.
                        Application.Current.MainPage.Navigation.PushAsync(r);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Metodo per vedere se l'appuntamento è eliminabile
        /// </summary>
        /// <param name="appuntamentoSelezionato"></param>
        public async void eliminaAppuntamentoMetod(object appuntamentoSelezionato)
        {
            ResponseAppuntamentiAsl appuntamento = appuntamentoSelezionato as ResponseAppuntamentiAsl;
            CultureInfo culture = CultureInfo.CreateSpecificCulture("it-IT");
            // dataEmissioneRicetta is parsed as day/month/year with it-IT. For example, issued
            // 01/03 and checked on 05/04 gives 35 days, which is over 30 and sets data to true.
            DateTime ricettaEmissione = DateTime.Parse(appuntamento.dataEmissioneRicetta, culture);
            TimeSpan dife = DateTime.Today - ricettaEmissione;
            bool data = dife.TotalDays > 30;
            // The server's abilitaAnnullamento flag decides whether cancellation is possible. When
            // it is false, the server's own messaggioAnnullamento is shown instead.
            if (appuntamento.abilitaAnnullamento)
            {
                if (!data)
                {
                    eliminazioneMethod(appuntamento);
                }
                else if (await Services.DisplayAlertStatic.DisplayAllertMessageQuestion(Models.ClasseVocabolario.Vocabolario.pre_annullamento, true))
                {
                    eliminazioneMethod(appuntamento);
                }
            }
            else
            {
                await Services.DisplayAlertStatic.DisplayAllertMessage(appuntamento.messaggioAnnullamento, true).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Metodo per l'eliminazione dell'appuntamento
        /// </summary>
        /// <param name="appuntamento"></param>
        public async void eliminazioneMethod(ResponseAppuntamentiAsl appuntamento)
        {
            // The confirmation text names the booking by its nre code.
            if (await Services.DisplayAlertStatic.DisplayAllertMessageQuestion(Models.ClasseVocabolario.Vocabolario.AnnullamentoPrenotazioneDomanda + appuntamento.nre + "?", true).ConfigureAwait(true))
            {
                IsBusy = true;
                try
                {
                    IsBusy = true;
                    // The cancellation is sent for utenzaSelezionata, the account whose list was
                    // loaded, not necessarily ContattoSelezionato.
                    Response<string> ricezione = await Services.Connessioni.annullaImpegnativaASL(appuntamento, utenzaSelezionata).ConfigureAwait(true);
                    if (string.IsNullOrWhiteSpace(ricezione.errore))
                    {
                        await Services.DisplayAlertStatic.DisplayAllertMessage(ricezione.data, false).ConfigureAwait(true);
                        // On success the server's message is shown and the current page is popped
                        // from the navigation stack.
                        await Application.Current.MainPage.Navigation.PopAsync().ConfigureAwait(true);
                    }
                    else
                    {
                        await Services.DisplayAlertStatic.DisplayAllertMessage(ricezione.errore, true).ConfigureAwait(true);
                    }
                    IsBusy = false;
                }
                catch (Exception e)
                {
                    await Services.DisplayAlertStatic.DisplayAllertCatch(e.Message, "eliminaAppuntamentoMetod", false).ConfigureAwait(true);
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Metodo per scaricare il cedolino
        /// </summary>
        /// <param name="appuntamentoSelezionato"></param>
        public async void ScaricaCedolinoMetod(object appuntamentoSelezionato)
        {
            IsBusy = true;
            try
            {
                // Only an explicit Denied status triggers a request. The download goes ahead
                // whatever the request returns.
                if (await Permissions.CheckStatusAsync<Permissions.StorageWrite>().ConfigureAwait(true) == PermissionStatus.Denied)
                {
                    await Permissions.RequestAsync<Permissions.StorageWrite>().ConfigureAwait(true);
                }

                IsBusy = true;
                // A null cast result is passed straight to the service. Only an error string is
                // reported here; the returned bool is not checked.
                Response<bool> ricezione = await Services.Connessioni.ScaricaIlCedolinoASL(appuntamentoSelezionato as ResponseAppuntamentiAsl, utenzaSelezionata).ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(ricezione.errore))
                {
                    await Services.DisplayAlertStatic.DisplayAllertMessage(ricezione.errore, true).ConfigureAwait(true);
                }
                IsBusy = false;
            }
            catch (Exception e)
            {
                await Services.DisplayAlertStatic.DisplayAllertCatch(e.Message, "ScaricaCedolinoMetod", false).ConfigureAwait(true);
                IsBusy = false;
            }
        }
        
        /// <summary>
        /// Metodo per l'aggiunta dell'appuntamento al Calendario
        /// </summary>
        /// <param name="appuntamentoSelezionato"></param>
        public async void AggiuntaAlCalendarioMethod(object appuntamentoSelezionato)
        {
            ResponseAppuntamentiAsl appuntamento = appuntamentoSelezionato as ResponseAppuntamentiAsl;
            Ical.Net.Calendar calendar = new Ical.Net.Calendar();

            // On iOS the calendar request of IEventIOS runs first, before any event is built.
            if (Device.RuntimePlatform == "iOS")
            {
                await (DependencyService.Get<Models.Calendario.IEventIOS>().Request()).ConfigureAwait(true);
            }
            // A single alarm instance is shared by every event. Its trigger is 15 hours before the
            // start, and because Start below is date-only (midnight), it fires at 09:00 the day
            // before, which matches its "tomorrow" text.
            Alarm al = new Alarm { Summary = "Hai un appuntamento domani", Action = "DISPLAY", Trigger = new Ical.Net.DataTypes.Trigger(Ical.Net.DataTypes.Duration.FromHours(-15)) };
            if (appuntamento != null)
            {
                for (int i = 0; i < appuntamento.appuntamenti.Count; i++)
                {
                    IUniqueComponentList<CalendarEvent> ev = calendar.Events;
                    // Each appointment becomes an all-day event with its own new GUID as Uid, so
                    // adding the same booking again creates separate events. Location joins the
                    // clinic's address with the preferred structure's name.
                    CalendarEvent eve = new CalendarEvent()
                    {
                        Summary = "Appuntamento " + appuntamento.appuntamenti[i].desPrestazione,
                        Class = "PUBLIC",
                        Status = "CONFIRMED",
                        Alarms = { al },
                        Location = appuntamento.appuntamenti[i].ambulatorio.ubicazioneStruttura + ", " + Models.StruttureResources.StruttureResources.strutturaPreferita.nomeStruttura,
                        Created = new CalDateTime(DateTime.UtcNow),
                        Description = appuntamento.appuntamenti[i].desPrestazione,
                        Start = new CalDateTime(DateOnly.FromDateTime(Convert.ToDateTime(appuntamento.appuntamenti[i].dataAppuntamento, Models.StaticClass.StaticVariable.cultureInfo))),
                        Uid = Guid.NewGuid().ToString()
                    };
                    ev.Add(eve);
                }
            }
            if (Device.RuntimePlatform == "iOS")
            {
                // This loop pairs calendar.Events[i] with appuntamenti[i] and relies on the events
                // keeping the order in which they were added above. Start and end are the same
                // date, parsed strictly as dd/MM/yyyy. An appointment whose save or parse fails is
                // skipped and the rest continue.
                for (int i = 0; i < calendar.Events.Count; i++)
                {
                    try
                    {
                        await (DependencyService.Get<Models.Calendario.IEventIOS>().SaveAndView(DateTime.ParseExact(appuntamento.appuntamenti[i].dataAppuntamento,
                                                                                        "dd/MM/yyyy", Models.StaticClass.StaticVariable.cultureInfo),
                                                                                        DateTime.ParseExact(appuntamento.appuntamenti[i].dataAppuntamento,
                                                                                        "dd/MM/yyyy", Models.StaticClass.StaticVariable.cultureInfo),
                                                                                        calendar.Events[i].Summary,
                                                                                        calendar.Events[i].Description,
                                                                                        calendar.Events[i].Location)).ConfigureAwait(true);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else
            {
                // On other platforms the whole Ical.Net calendar is handed to DownloadClass
                // together with the booking.
                await Models.StaticClass.DownloadClass.AggiungiAlCalendario(calendar, appuntamento);
            }
        }
        #endregion
    }
}
