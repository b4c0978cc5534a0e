/*
 * Drives the appointment screens for this provider: it loads the contacts, fetches a chosen
 * contact's prescriptions with their appointments from the service, and publishes them as bindable
 * lists. RicezioneAppuntamenti calls the service and passes the result to
 * RiempimentoListaAppuntamenti, which on the main thread computes each prescription's first date,
 * sorts the prescriptions and keeps in ListaProssimiAppuntamenti only the appointments on the
 * earliest date. The constructor's commands act on one selected prescription: they show its
 * details on a page that reuses this view model, cancel it, download its document or export its
 * appointments to a calendar. utenzaSelezionata is set on every load and is the user that cancel
 * and download requests are sent for.
 */
using AlleLin.Models;
using AlleLin.Models.ResponseConnessioni.FennoDex;
using AlleLin.Models.StaticClass;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.Views.Appuntamenti;
using AlleLin.Views.Appuntamenti.FennoDex;
using Ical.Net.CalendarComponents;
using Ical.Net.DataTypes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using ClasseVocabolario = AlleLin.Models.ClasseVocabolario;
using BooleanDiControllo = AlleLin.Models.BooleanDiControllo;

namespace AlleLin.ViewModels.Appuntamenti.FennoDex
{
    /// <summary>
    /// View model bound both by the AppuntamentoInDettaglio page it receives and by the detail page
    /// it pushes, so both pages share the same lists and commands.
    /// </summary>
    public class AppuntamentiViewModelCyriDex : AppuntamentiViewModelBase
    {
        /// <summary>
        /// Appointments of the prescription opened in the detail view, with their move and note
        /// flags already copied in by ViewDetailsAppointment.
        /// </summary>
        List<ListAppuntamentiCyriDex> _listaInformazioniAppuntamento = new List<ListAppuntamentiCyriDex>();
        /// <summary>
        /// Observable, so each Add and Clear updates bound views directly, even when done through
        /// this field rather than the property.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<ListAppuntamentiCyriDex> _listaProssimiAppuntamenti = new System.Collections.ObjectModel.ObservableCollection<ListAppuntamentiCyriDex>();
        /// <summary>
        /// One entry per prescription as returned by the service, each carrying its own
        /// appuntamenti list and a dataPrimoAppuntamento filled in locally.
        /// </summary>
        List<ResponseAppuntamentiCyriDex> _listaImpegnativa = new List<ResponseAppuntamentiCyriDex>();
        List<ListAppuntamentiCyriDex> _listaAppuntamenti = new List<ListAppuntamentiCyriDex>();

        /// <summary>
        /// With a preselected contact, the contact picker is hidden and that contact's appointments
        /// load at once; without one, only the contacts are loaded, unless there are none.
        /// </summary>
        public AppuntamentiViewModelCyriDex(AppuntamentoInDettaglio pageAppInDettaglio, object contattoselezionato = null)
        {
            appInDettaglioPage = pageAppInDettaglio;
            SelezionaContattoAppuntamento = new Command(GoPageAppuntamenti);
            VisualizzaDettagliAppuntamento = new Command(ViewDetailsAppointment);
            ScaricaCedolino = new Command(ScaricaCedolinoMetod);
            eliminaAppuntamento = new Command(eliminaAppuntamentoMetod);
            CambioOperatoreCommand = new Command(CambioOperatoreMetod);
            AggiungiAlCalendarioCommand = new Command(AggiuntaAlCalendarioMethod);

            if (contattoselezionato != null)
            {
                ContattoSelezionato = contattoselezionato as DatiUtenza;
                IsVisibleBackSelezionatoContatto = false;
                // Runs on a worker thread so the constructor returns immediately; the page fills
                // in when the service answers.
                Task.Run(async () =>
                {
                    // Contacts must be loaded first, because DatiContatti.UtenzaPrincipale is
                    // compared against the selection just below.
                    await RicezioneContatti().ConfigureAwait(true);
                    RicezioneAppuntamenti(ContattoSelezionato);
                    // Changing the operator is offered only for a contact other than the main
                    // user, and only when that service is enabled.
                    if (ContattoSelezionato.ConfrontoCodiceFiscale(DatiContatti.UtenzaPrincipale))
                        IsVisibleCambioOp = false;
                    else if (!BooleanDiControllo.IsEnableServizi.cambioOperatoreIsEnable)
                        IsVisibleCambioOp = false;
                    else
                    {
                        IsVisibleCambioOp = true;
                    }
                });
            }
            else
            {
                // Not awaited: the constructor cannot await, and any load happens in the
                // background.
                RicezioneContatti();
            }
        }

        /// <summary>
        /// Every setter below raises a property change so bindings pick up a replaced list;
        /// ListaProssimiAppuntamenti also notifies on in-place changes.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ListAppuntamentiCyriDex> ListaProssimiAppuntamenti
        {
            get { return _listaProssimiAppuntamenti; }
            set
            {
                _listaProssimiAppuntamenti = value; NotifyPropertyChanged(nameof(ListaProssimiAppuntamenti));
            }
        }

        public List<ListAppuntamentiCyriDex> ListaInformazioniAppuntamento
        {
            get { return _listaInformazioniAppuntamento; }
            set { _listaInformazioniAppuntamento = value; NotifyPropertyChanged(nameof(ListaInformazioniAppuntamento)); }
        }

        public List<ResponseAppuntamentiCyriDex> ListaImpegnativa
        {
            get { return _listaImpegnativa; }
            set { _listaImpegnativa = value; NotifyPropertyChanged(nameof(ListaImpegnativa)); }
        }

        public List<ListAppuntamentiCyriDex> ListaAppuntamenti
        {
            get { return _listaAppuntamenti; }
            set { _listaAppuntamenti = value; NotifyPropertyChanged(nameof(ListaAppuntamenti)); }
        }

        /// <summary>
        /// Handler for a tap in the contact list; a null argument reloads the current contact's
        /// appointments as a refresh.
        /// </summary>
        public void GoPageAppuntamenti(object utenteSelezionato)
        {
            if (utenteSelezionato != null)
            {
                // The argument must be Syncfusion tap event args whose ItemData is a DatiUtenza;
                // with any other object, c or ContattoSelezionato ends up null and the next lines
                // throw.
                var c = utenteSelezionato as Syncfusion.ListView.XForms.ItemTappedEventArgs;
                ContattoSelezionato = c.ItemData as DatiUtenza;
                if (ContattoSelezionato.ConfrontoCodiceFiscale(DatiContatti.UtenzaPrincipale))
                    IsVisibleCambioOp = false;
                else if (!BooleanDiControllo.IsEnableServizi.cambioOperatoreIsEnable)
                    IsVisibleCambioOp = false;
                else
                {
                    IsVisibleCambioOp = true;
                }
                RicezioneAppuntamenti(ContattoSelezionato);
            }
            else
            {
                RicezioneAppuntamenti(ContattoSelezionato);
            }
        }

        /// <summary>
        /// Awaits the base contact loading; with an empty contact list, the main user becomes the
        /// selection and its appointments load with no picker step.
        /// </summary>
        public async Task RicezioneContatti()
        {
            await RiempiListaContatti().ConfigureAwait(true);
            if (DatiContatti.ListaContatti.Count == 0)
            {
                utenzaSelezionata = DatiContatti.UtenzaPrincipale;
                ContattoSelezionato = DatiContatti.UtenzaPrincipale;
                RicezioneAppuntamenti(DatiContatti.UtenzaPrincipale);
            }
        }

        /// <summary>
        /// async void, so callers cannot await it; the lists fill in whenever the service replies,
        /// and errors are shown as alerts instead of thrown.
        /// </summary>
        public async void RicezioneAppuntamenti(DatiUtenza Selezione)
        {
            try
            {
                // Remembered here because cancel and download requests later go out for this user.
                utenzaSelezionata = Selezione;
                IsBusy = true;
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    appInDettaglioPage.rimuoviVisualizzaNoItem();
                })
                .ConfigureAwait(true);
                // ConfigureAwait(false) may resume off the UI thread, which is why
                // RiempimentoListaAppuntamenti does its UI work through InvokeOnMainThreadAsync.
                Response<List<ResponseAppuntamentiCyriDex>> response = await Services.Connessioni.ListaAppuntamentiCyriDex(Selezione).ConfigureAwait(false);

                // A blank errore means success; otherwise data is ignored and the message is
                // shown.
                if (string.IsNullOrWhiteSpace(response.errore))
                {
                    List<ResponseAppuntamentiCyriDex> nresp = response.data;
                    RiempimentoListaAppuntamenti(nresp);
                }
                else
                {
                    await DisplayAlertStatic.DisplayAllertMessage(response.errore).ConfigureAwait(true);
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "RicezioneAppuntamenti - WebHospital").ConfigureAwait(true);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Also async void; the outer catch below discards any failure without a message.
        /// </summary>
        public async void RiempimentoListaAppuntamenti(List<ResponseAppuntamentiCyriDex> listaAppuntamenti)
        {
            try
            {
                ListaImpegnativa = listaAppuntamenti;
                IsVisibleListaApp = true;

                if (listaAppuntamenti.Count != 0)
                {
                    // Everything touching the observable collection and the page runs on the main
                    // thread.
                    await Device.InvokeOnMainThreadAsync(async () =>
                    {
                        try
                        {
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

                            IsBusy = false;
                            CultureInfo cultures = CultureInfo.CreateSpecificCulture("it-IT");

                            // Each prescription's dataPrimoAppuntamento is rebuilt from its
                            // appointments while every appointment is added to the flat list. An
                            // empty or past value is replaced by the current appointment, and a
                            // future value only by an earlier one. Example with 10/03 then 05/03,
                            // both future and no prior value: 10/03 is set first, then 05/03
                            // replaces it.
                            for (int i = 0; i < ListaImpegnativa.Count; i++)
                            {
                                for (int j = 0; j < ListaImpegnativa[i].appuntamenti.Count; j++)
                                {
                                    if (String.IsNullOrWhiteSpace(ListaImpegnativa[i].dataPrimoAppuntamento.ToString()) || ListaImpegnativa[i].dataPrimoAppuntamento < DateTime.Now)
                                    {
                                        // Dates are parsed in Italian culture, so a text like
                                        // 05/03/2025 reads as 5 March.
                                        ListaImpegnativa[i].dataPrimoAppuntamento = DateTime.Parse(ListaImpegnativa[i].appuntamenti[j].dataAppuntamento, cultures);
                                    }
                                    else if (DateTime.Parse(ListaImpegnativa[i].appuntamenti[j].dataAppuntamento, cultures) < ListaImpegnativa[i].dataPrimoAppuntamento)
                                    {
                                        ListaImpegnativa[i].dataPrimoAppuntamento = DateTime.Parse(ListaImpegnativa[i].appuntamenti[j].dataAppuntamento, cultures);
                                    }
                                    _listaProssimiAppuntamenti.Add(ListaImpegnativa[i].appuntamenti[j]);
                                }
                            }

                            // A new sorted list replaces the old one, so its setter notifies the
                            // bound list of prescriptions.
                            ListaImpegnativa = new List<ResponseAppuntamentiCyriDex>(ListaImpegnativa.OrderBy(e => e.dataPrimoAppuntamento).ToList()); // riordiniamo la lista

                            List<ListAppuntamentiCyriDex> daordinare = ListaProssimiAppuntamenti.OrderBy(e => DateTime.Parse(e.dataAppuntamento, cultures)).ToList(); // riordiniamo la lista

                            // Removes every entry whose date text differs from the first, earliest
                            // one, and steps back after each removal so the next item is examined.
                            // Example: A, A, B, C keeps A, A. The compare is on the raw string,
                            // not on the parsed date.
                            for (int i = 0; i < daordinare.Count; i++)
                            {
                                if (i + 1 < daordinare.Count)
                                    if (daordinare[0].dataAppuntamento != daordinare[i + 1].dataAppuntamento)
                                    {
                                        daordinare.RemoveAt(i + 1);
                                        i--;
                                    }
                            }

                            // The collection is rebuilt item by item so the bound view updates in
                            // place.
                            ListaProssimiAppuntamenti.Clear();
                            for (int i = 0; i < daordinare.Count; i++)
                            {
                                ListaProssimiAppuntamenti.Add(daordinare[i]);
                            }

                            IsVisibleBackSelezionatoContatto = false;
                        }
                        catch (Exception ex)
                        {
                            await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "RiempimentoListaAppuntamenti").ConfigureAwait(true);
                            IsBusy = false;
                        }
                    })
                    .ConfigureAwait(true);
                }
                else
                {
                    // An empty result hides the list and the header and shows the page's no-item
                    // view.
                    await Device.InvokeOnMainThreadAsync(() =>
                    {
                        IsVisibleStackSuperiore = false;
                        IsVisibleListaApp = false;
                        IsVisibleBackSelezionatoContatto = false;
                        appInDettaglioPage.VisualizzaNoItem();
                    })
                    .ConfigureAwait(true);
                    IsBusy = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Before the detail page opens, each appointment gets the prescription's move permission
        /// and message, and booleanNota is set from whether its note has text.
        /// </summary>
        public async void ViewDetailsAppointment(object appuntamentoSelezionato)
        {
            try
            {
                IsBusy = true;

                if (appuntamentoSelezionato != null)
                {
                    ResponseAppuntamentiCyriDex nAppuntamentoSel = appuntamentoSelezionato as ResponseAppuntamentiCyriDex;
                    if (nAppuntamentoSel != null)
                    {
                        for (int i = 0; i < nAppuntamentoSel.appuntamenti.Count; i++)
                        {
                            nAppuntamentoSel.appuntamenti[i].abilitaSpostamento = nAppuntamentoSel.abilitaSpostamento;
                            nAppuntamentoSel.appuntamenti[i].messaggioSpostamento = nAppuntamentoSel.messaggioSpostamento;
                            if (String.IsNullOrWhiteSpace(nAppuntamentoSel.appuntamenti[i].nota))
                            {
                                nAppuntamentoSel.appuntamenti[i].booleanNota = false;
                            }
                            else
                            {
                                nAppuntamentoSel.appuntamenti[i].booleanNota = true;
                            }
                        }
                        ListaInformazioniAppuntamento = nAppuntamentoSel.appuntamenti;
                        // BindingContext is this view model, so the detail page's cancel, download
                        // and calendar buttons call the commands defined here.
                        InformazioniAppuntamentoCyriDex nvpInformazioni = new InformazioniAppuntamentoCyriDex(nAppuntamentoSel, ContattoSelezionato);
                        nvpInformazioni.BindingContext = this;
                        await Application.Current.MainPage.Navigation.PushAsync(nvpInformazioni).ConfigureAwait(true);
                    }
                }
                IsBusy = false;
            }
            catch (Exception)
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Runs only if the service allows cancelling; otherwise its messaggioAnnullamento is
        /// shown. A prescription issued more than 30 days ago needs an extra confirmation first.
        /// Example: issued 40 days before today gives 40 &gt; 30, so two questions are asked before
        /// the request.
        /// </summary>
        public async void eliminaAppuntamentoMetod(object appuntamentoSelezionato)
        {
            ResponseAppuntamentiCyriDex nAppuntamentoSel = appuntamentoSelezionato as ResponseAppuntamentiCyriDex;
            CultureInfo cultures = CultureInfo.CreateSpecificCulture("it-IT");
            // The issue date is parsed as Italian day-first text; a null argument or unparsable
            // date throws here and is not caught in this method.
            DateTime data = DateTime.Parse(nAppuntamentoSel.dataEmissioneRicetta, cultures);
            bool preannullamento = (DateTime.Today - data).TotalDays > 30;
            if (nAppuntamentoSel.abilitaAnnullamento)
            {
                if (!preannullamento)
                {
                    eliminazioneMethod(nAppuntamentoSel);
                }
                else
                {
                    if (await DisplayAlertStatic.DisplayAllertMessageQuestion(ClasseVocabolario.Vocabolario.pre_annullamento))
                    {
                        eliminazioneMethod(nAppuntamentoSel);
                    }
                }
            }
            else
            {
                await DisplayAlertStatic.DisplayAllertMessage(nAppuntamentoSel.messaggioAnnullamento).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Asks for confirmation with the prescription's nre in the question, then sends the cancel
        /// request for utenzaSelezionata.
        /// </summary>
        public async void eliminazioneMethod(ResponseAppuntamentiCyriDex appuntamento)
        {
            if (await DisplayAlertStatic.DisplayAllertMessageQuestion(ClasseVocabolario.Vocabolario.AnnullamentoPrenotazioneDomanda + appuntamento.nre + "?").ConfigureAwait(true))
            {
                IsBusy = true;
                try
                {
                    IsBusy = true;
                    Response<string> responsgatewayEliminazione = await Services.Connessioni.annullaImpegnativaCyriDex(appuntamento, utenzaSelezionata).ConfigureAwait(true);
                    if (string.IsNullOrWhiteSpace(responsgatewayEliminazione.errore))
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(responsgatewayEliminazione.data, false).ConfigureAwait(true);
                        // On success, leaves the detail page by popping the navigation stack.
                        await Application.Current.MainPage.Navigation.PopAsync().ConfigureAwait(true);
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(responsgatewayEliminazione.errore).ConfigureAwait(true);
                    }
                    IsBusy = false;
                }
                catch (Exception ex)
                {
                    await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "eliminaAppuntamentoMetod").ConfigureAwait(true);
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Sends a download request for the selected prescription on behalf of utenzaSelezionata;
        /// only the response's error text is acted on.
        /// </summary>
        public async void ScaricaCedolinoMetod(object appuntamentoSelezionato)
        {
            IsBusy = true;
            try
            {
                // Storage write permission is requested only when its status is Denied; any other
                // status goes straight on to the download.
                PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>().ConfigureAwait(true);
                if (status == PermissionStatus.Denied)
                    await Permissions.RequestAsync<Permissions.StorageWrite>().ConfigureAwait(true);

                IsBusy = true;
                Response<bool> response = await Services.Connessioni.ScaricaIlCedolinoCyriDex(appuntamentoSelezionato as ResponseAppuntamentiCyriDex, utenzaSelezionata).ConfigureAwait(true);

                if (!string.IsNullOrWhiteSpace(response.errore))
                    await DisplayAlertStatic.DisplayAllertMessage(response.errore).ConfigureAwait(true);

                IsBusy = false;
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "ScaricaCedolinoMetod - WebHospital").ConfigureAwait(true);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Builds an iCalendar with one event per appointment of the selected prescription, then
        /// saves it natively on iOS or hands it to DownloadClass elsewhere.
        /// </summary>
        public async void AggiuntaAlCalendarioMethod(object appuntamentoSelezionato)
        {
            var appuntamento = appuntamentoSelezionato as ResponseAppuntamentiCyriDex;
            var calendar = new Ical.Net.Calendar();

            // On iOS, calendar access is requested through the platform service before anything is
            // saved.
            if (Device.RuntimePlatform == Device.iOS)
            {
                await DependencyService.Get<Models.Calendario.IEventIOS>().Request().ConfigureAwait(true);
            }

            //Aggiungiamo il promemoria
            Alarm prom = new Alarm
            {
                Summary = "Hai un appuntamento domani",
                Action = "DISPLAY",
                Trigger = new Ical.Net.DataTypes.Trigger(Ical.Net.DataTypes.Duration.FromHours(-15))
            };

            //Aggiungiamo l'evento
            if (appuntamento != null)
                for (int i = 0; i < appuntamento.appuntamenti.Count; i++)
                {
                    //Aggiungiamo l'evento
                    calendar.Events.Add(new CalendarEvent
                    {
                        Summary = "Appuntamento " + appuntamento.appuntamenti[i].desPrestazione,
                        Class = "PUBLIC",
                        Status = "CONFIRMED",
                        Alarms = { prom },
                        Created = new CalDateTime(DateTime.UtcNow),
                        Description = appuntamento.appuntamenti[i].desPrestazione + " " + appuntamento.appuntamenti[i].ambulatorio.ubicazioneStruttura,
                        Start = new CalDateTime(DateOnly.FromDateTime(Convert.ToDateTime(appuntamento.appuntamenti[i].dataAppuntamento, StaticVariable.cultureInfo))),
                        Uid = Guid.NewGuid().ToString()
                    });
                }

            // iOS saves each event separately; index i assumes calendar.Events is in the same
            // order as appuntamenti, since both were filled by one loop. Start and end are both
            // set to the parsed date, which must match dd/MM/yyyy exactly. A failure on one event
            // is ignored and the loop continues.
            if (Device.RuntimePlatform == Device.iOS)
            {
                for (int i = 0; i < calendar.Events.Count; i++)
                {
                    try
                    {
                        await DependencyService.Get<Models.Calendario.IEventIOS>().SaveAndView(DateTime.ParseExact(appuntamento.appuntamenti[i].dataAppuntamento, "dd/MM/yyyy", StaticVariable.cultureInfo),
                        DateTime.ParseExact(appuntamento.appuntamenti[i].dataAppuntamento, "dd/MM/yyyy", StaticVariable.cultureInfo), calendar.Events[i].Summary, calendar.Events[i].Description, calendar.Events[i].Location).ConfigureAwait(true);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                // Other platforms receive the whole calendar together with the prescription.
                await DownloadClass.AggiungiAlCalendario(calendar, appuntamento).ConfigureAwait(true);
            }
        }
    }
}
