using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.Calendario;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.StaticClass;
using AlleLin.Models.StruttureResources;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.Views.Appuntamenti;
using AlleLin.Views.Appuntamenti.WebHospital;
using Ical.Net.CalendarComponents;
using Syncfusion.ListView.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using BooleanDiControllo = AlleLin.Models.BooleanDiControllo;

namespace AlleLin.ViewModels.Appuntamenti.WebHospital
{
    public class AppuntamentiViewModelWebHospital : AppuntamentiViewModelBase
    {
        #region Variabili Private


        //Lista contatti, lista row appuntamenti e lista per le informazioni sull'app
        private List<ListAppuntamenti> _listaInformazioniAppuntamento = new List<ListAppuntamenti>();

        private ObservableCollection<ListAppuntamenti> _listaProssimiAppuntamenti = new ObservableCollection<ListAppuntamenti>();

        //Lista Appuntamenti. Diverse Liste per diversi operazioni di Comanda
        private List<ResponseAppuntamenti> _listaImpegnativa = new List<ResponseAppuntamenti>();
        private List<ListAppuntamenti> _listaAppuntamenti = new List<ListAppuntamenti>();

        #endregion

        #region Variabili Pubbliche

        /// <summary>
        /// Lista Rows da mostrare nella visualizzazione degli appuntamenti
        /// </summary>
        public ObservableCollection<ListAppuntamenti> ListaProssimiAppuntamenti
        {
            get { return _listaProssimiAppuntamenti; }
            set { _listaProssimiAppuntamenti = value; NotifyPropertyChanged(nameof(ListaProssimiAppuntamenti)); }
        }

        /// <summary>
        /// Lista Rows da mostrare nel package "Informazioni"
        /// </summary>
        public List<ListAppuntamenti> ListaInformazioniAppuntamento
        {
            get { return _listaInformazioniAppuntamento; }
            set { _listaInformazioniAppuntamento = value; NotifyPropertyChanged(nameof(ListaInformazioniAppuntamento)); }
        }

        /// <summary>
        /// Lista originale degli Appuntamenti in base alla dataScadenza
        /// </summary>
        public List<ResponseAppuntamenti> ListaImpegnativa
        {
            get { return _listaImpegnativa; }
            set { _listaImpegnativa = value; NotifyPropertyChanged(nameof(ListaImpegnativa)); }
        }


        /// <summary>
        /// Lista di tutti gli appuntamenti da visualizzare 
        /// </summary>
        public List<ListAppuntamenti> ListaAppuntamenti
        {
            get { return _listaAppuntamenti; }
            set { _listaAppuntamenti = value; NotifyPropertyChanged(nameof(ListaAppuntamenti)); }
        }

        #endregion

        public AppuntamentiViewModelWebHospital(AppuntamentoInDettaglio pageAppInDettaglio, object contattoselezionato = null)
        {
            //Inizializzazione dati

            #region Comandi
            SelezionaContattoAppuntamento = new Command(GoPageAppuntamenti);
            VisualizzaDettagliAppuntamento = new Command(ViewDetailsAppointment);
            ScaricaCedolino = new Command(ScaricaCedolinoMetod);
            eliminaAppuntamento = new Command(eliminaAppuntamentoMetod);
            CambioOperatoreCommand = new Command(CambioOperatoreMetod);
            AggiungiAlCalendarioCommand = new Command(AggiuntaAlCalendarioMethod);

            #endregion

            appInDettaglioPage = pageAppInDettaglio;

            if (contattoselezionato != null)
            {
                ContattoSelezionato = contattoselezionato as DatiUtenza;
                IsVisibleBackSelezionatoContatto = false;
                // With a preselected contact, the loading runs off the UI thread. The contacts
                // must be loaded before appointments are requested and before the comparison with
                // UtenzaPrincipale.
                Task.Run(async () =>
                {
                    await RicezioneContatti().ConfigureAwait(true);
                    RicezioneAppuntamenti(ContattoSelezionato);
                    // The change-operator button is hidden for the main account holder and
                    // whenever the service flag is off. It is shown only for a different contact
                    // with the flag on.
                    if (ContattoSelezionato.ConfrontoCodiceFiscale(DatiContatti.UtenzaPrincipale))
                    {
                        IsVisibleCambioOp = false;
                    }
                    else if (!BooleanDiControllo.IsEnableServizi.cambioOperatoreIsEnable)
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
                // With no contact given, RicezioneContatti loads appointments by itself only when
                // the contact list is empty. Otherwise the user must tap a contact first.
                RicezioneContatti();
            }
        }

        /// <summary>
        /// Metodo per selezionare la pagina Informazioni Appuntamento
        /// </summary>
        public void GoPageAppuntamenti(object utenteSelezionato)
        {
            if (utenteSelezionato != null)
            {
                // The command parameter is expected to be the Syncfusion ItemTappedEventArgs, and
                // the tapped item is expected to be a DatiUtenza.
                Syncfusion.ListView.XForms.ItemTappedEventArgs eventoTap = utenteSelezionato as Syncfusion.ListView.XForms.ItemTappedEventArgs;
                ContattoSelezionato = eventoTap.ItemData as DatiUtenza;

                // The same visibility rule as in the constructor, applied to the contact tapped in
                // the list.
                if (ContattoSelezionato.ConfrontoCodiceFiscale(DatiContatti.UtenzaPrincipale))
                {
                    IsVisibleCambioOp = false;
                }
                else if (!BooleanDiControllo.IsEnableServizi.cambioOperatoreIsEnable)
                {
                    IsVisibleCambioOp = false;
                }
                else
                {
                    IsVisibleCambioOp = true;
                }

                RicezioneAppuntamenti(ContattoSelezionato);
            }
            else
            {
                // A null parameter reloads the appointments of the contact already selected.
                RicezioneAppuntamenti(ContattoSelezionato);
            }

        }

        /// <summary>
        /// Metodo per ricezione dati per l'app:
        ///      Impegnative
        ///      Appuntamenti
        /// </summary>
        public async void RicezioneAppuntamenti(DatiUtenza Selezione)
        {
            //Utilizzo il try Catch per qualsiasi evenienza di errori che possono accadere(senza. app crasherebbe)
            try
            {
                // The contact is stored so that cancel and download calls later use the same
                // account the list was loaded for.
                utenzaSelezionata = Selezione;


                //Setto il metodo isBusy a true per visualizzare l'ActivityIndicator
                IsBusy = true;

                //Stoppo l'Esecuzione sul main thread per poter eseguire l'operazione della rimozione dell' indicator
                //Nel caso in cui non sono presenti filtri, rimuoviamo l'indicator
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    // The "no items" indicator is cleared before the request, so a previous empty
                    // result does not stay visible while loading.
                    appInDettaglioPage.rimuoviVisualizzaNoItem();
                }).ConfigureAwait(true);


                #region TEST

                // ConfigureAwait(false) means the code after this line may run off the UI thread.
                // Page changes are therefore routed through InvokeOnMainThreadAsync.
                Response<List<ResponseAppuntamenti>> result = await Connessioni.ListaAppuntamenti(Selezione).ConfigureAwait(false);


                //Salvo la lista di Response in una lista di impegnativa
                if (string.IsNullOrWhiteSpace(result.errore))
                {
                    List<ResponseAppuntamenti> ListaApp = result.data;
                    // This is not awaited, so IsBusy is set to false below while the list may
                    // still be filling.
                    RiempimentoListaAppuntamenti(ListaApp);
                }
                else
                {
                    await DisplayAlertStatic.DisplayAllertMessage(result.errore, true).ConfigureAwait(true);
                }
                IsBusy = false;

                #endregion
            }
            catch (Exception e)
            {
                //Nel caso in cui ci sono errori avvio il dialog per poter mostrare quest'ultimo
                //In modo che possiamo avvertire l'utente di quello che è successo
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "RicezioneAppuntamenti - WebHospital").ConfigureAwait(true);


                IsBusy = false;
            }

        }

        public async void RiempimentoListaAppuntamenti(List<ResponseAppuntamenti> listaAppuntamenti)
        {
            // The raw response is stored before the empty check, so ListaImpegnativa also becomes
            // empty when no bookings come back.
            ListaImpegnativa = listaAppuntamenti;
            try
            {
                // A null list throws here and is swallowed by the outer catch, which leaves the
                // indicators as they were.
                if (listaAppuntamenti.Count != 0)
                {
                    //Poniamo l'esecuzione sul main thread nativo per poter modificare gli oggetti nella pagine, quali la Lista e l'Indicator
                    await Device.InvokeOnMainThreadAsync(async () =>
                    {
                        try
                        {
                            //Nel caso in cui la Lista non è vuota riassegniamo una lista vuota per poter assegnare nuovi valori
                            if (ListaProssimiAppuntamenti.Count != 0)
                            {
                                ListaProssimiAppuntamenti.Clear();
                            }

                            //Nel caso in cui non sono presenti filtri, rimuoviamo l'indicator
                            appInDettaglioPage.rimuoviVisualizzaNoItem();

                            //Rendiamo noto che il package deve essere visibile
                            IsVisibleListaApp = true;

                            //Rendendo visibile il package contenente tutti i tasti che possono essere utilizzate per il filtraggio della ricezione dati
                            IsVisibleStackSuperiore = true;

                            //Eseguiamo questa operazione nel caso in cui la lista è vuota così da poter far vedere l'indicator della "Lista Vuota" e non mostrare gli StackLayout
                            if (ListaImpegnativa.Count == 0)
                            {
                                IsVisibleStackSuperiore = false;
                                appInDettaglioPage.VisualizzaNoItem();
                            }
                            IsBusy = false;


                            //salviamo informazioni per la corretta traduzioni in italiano dell'orario(culture) perchè da problemi ai dispositivi che non sono stati configurati in italiano
                            CultureInfo cultures = CultureInfo.CreateSpecificCulture("it-IT");

                            // Each booking's dataPrimoAppuntamento is reset to the earliest of its
                            // visit dates, and every visit is also copied into the upcoming list.
                            // A value that is empty or already past is overwritten by the first
                            // visit met, so a stale date from the server never survives. For
                            // example, a stored 01/01 followed by visits on 12/05 and 10/05
                            // becomes 12/05 and then 10/05.
                            for (int c = 0; c < ListaImpegnativa.Count; c++)
                            {
                                for (int i = 0; i < ListaImpegnativa[c].appuntamenti.Count; i++)
                                {
                                    // A DateTime is never null, so the string check only fails on
                                    // an empty formatting. In practice the past-date test is what
                                    // triggers the overwrite.
                                    if (string.IsNullOrWhiteSpace(ListaImpegnativa[c].dataPrimoAppuntamento.ToString()) || ListaImpegnativa[c].dataPrimoAppuntamento < DateTime.Now)
                                    {
                                        // Visit dates are parsed with the it-IT culture, so
                                        // day/month order stays fixed whatever language the device
                                        // uses.
                                        ListaImpegnativa[c].dataPrimoAppuntamento = DateTime.Parse(ListaImpegnativa[c].appuntamenti[i].dataAppuntamento, cultures);
                                    }
                                    else if (DateTime.Parse(ListaImpegnativa[c].appuntamenti[i].dataAppuntamento, cultures) < ListaImpegnativa[c].dataPrimoAppuntamento)
                                    {
                                        ListaImpegnativa[c].dataPrimoAppuntamento = DateTime.Parse(ListaImpegnativa[c].appuntamenti[i].dataAppuntamento, cultures);
                                    }

                                    // Visits are added to the backing field directly. This fills
                                    // the same collection that the sorting below reads through
                                    // ListaProssimiAppuntamenti.
                                    _listaProssimiAppuntamenti.Add(ListaImpegnativa[c].appuntamenti[i]);

                                }

                            }

                            //Ordino gli appuntamenti in base alla dataAppuntamento del primo appuntamento
                            ListaImpegnativa = ListaImpegnativa.OrderBy(e => e.dataPrimoAppuntamento).ToList();

                            //Ordino per data la lista dei vari appuntamenti
                            List<ListAppuntamenti> CopyListaAppuntamenti = ListaProssimiAppuntamenti.OrderBy(e => DateTime.Parse(e.dataAppuntamento, cultures)).ToList();

                            //tengo solo gli appuntamenti con la stessa data del primo
                            for (int i = 0; i < CopyListaAppuntamenti.Count; i++)
                            {
                                if (i + 1 < CopyListaAppuntamenti.Count)
                                {
                                    if (CopyListaAppuntamenti[0].dataAppuntamento != CopyListaAppuntamenti[i + 1].dataAppuntamento)
                                    {
                                        CopyListaAppuntamenti.RemoveAt(i + 1);
                                        i--;
                                    }
                                }
                            }

                            //Rimuovo la lista di app in dettaglio
                            ListaProssimiAppuntamenti.Clear();
                            for (int x = 0; x < CopyListaAppuntamenti.Count; x++)
                            {
                                ListaProssimiAppuntamenti.Add(CopyListaAppuntamenti[x]);
                            }


                            IsVisibleBackSelezionatoContatto = false;
                        }
                        catch (Exception e)
                        {
                            //Nel caso in cui ci sono errori avvio il dialog per poter mostrare quest'ultimo
                            //In modo che possiamo avvertire l'utente di quello che è successo
                            await DisplayAlertStatic.DisplayAllertCatch(e.Message, "RiempimentoListaAppuntamenti").ConfigureAwait(true);
                            IsBusy = false;
                        }
                    }).ConfigureAwait(true);
                }
                else
                {
                    //Poniamo l'esecuzione sul main thread nativo per poter modificare gli oggetti nella pagine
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
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Visualizzazione informazioni appuntamenti
        /// </summary>
        /// <param name="appuntamentoSelezionato"></param>
        public void ViewDetailsAppointment(object appuntamentoSelezionato)
        {
            try
            {
                //Prelevazione dati dalla view
                if (appuntamentoSelezionato != null)
                {
                    // The details page receives the booking, and each visit is stamped with the
                    // booking-level move permission, move message and doctor.
                    ResponseAppuntamenti responseSelezionato = appuntamentoSelezionato as ResponseAppuntamenti;
                    if (responseSelezionato != null)
                    {

                        //Prelevo informazioni sul singolo appuntamento
                        for (int x = 0; x < responseSelezionato.appuntamenti.Count; x++)
                        {
                            responseSelezionato.appuntamenti[x].abilitaSpostamento = responseSelezionato.abilitaSpostamento;
                            responseSelezionato.appuntamenti[x].messaggioSpostamento = responseSelezionato.messaggioSpostamento;
                            // The prefix is added on every open, so opening the same booking twice
                            // repeats "- DR " only if medico is reset by the server in between.
                            responseSelezionato.appuntamenti[x].medico = "- DR " + responseSelezionato.medico;

                            if (string.IsNullOrWhiteSpace(responseSelezionato.appuntamenti[x].nota))
                            {
                                responseSelezionato.appuntamenti[x].booleanNota = false;
                            }
                            else
                            {
                                responseSelezionato.appuntamenti[x].booleanNota = true;
                            }
                        }

                        // The details page binds to this view model and reads the visits from this
                        // property.
                        ListaInformazioniAppuntamento = responseSelezionato.appuntamenti;

                        //Navigo il NavigationPage per raggiungere la pagina per visualizzare le informazioni sull'appuntamento
                        InformazioniAppuntamentoWebHospital page = new InformazioniAppuntamentoWebHospital(responseSelezionato, ContattoSelezionato);
                        page.BindingContext = this;
                        // This is not awaited, so navigation errors are not caught by the try.
                        Application.Current.MainPage.Navigation.PushAsync(page);
                    }
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Metodo per l'eliminazione dell'appuntamento
        /// </summary>
        /// <param name="appuntamentoSelezionato"></param>
        public async void eliminaAppuntamentoMetod(object appuntamentoSelezionato)
        {
            ResponseAppuntamenti appuntamento = appuntamentoSelezionato as ResponseAppuntamenti;
            // A booking of type "L" goes straight to the ALPI cancellation after one confirmation.
            // Every other type goes through the prescription checks below.
            if (appuntamento.tipoPrenotazione.ToUpper() == "L")
            {
                if (await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.AnnullamentoPrenotazioneDomanda + "?", true).ConfigureAwait(true))
                {
                    IsBusy = true;
                    try
                    {
                        //Setto il metodo isBusy a true per visualizzare l'ActivityIndicator
                        IsBusy = true;

                        //faccio una chiamata dunque prelevo che cosa si trova nel web method
                        //appena ricevuto un messsaggio o un errore allora il metodo si ferma

                        Response<string> result = await Connessioni.annullaPrenotazioneALPI(appuntamento, utenzaSelezionata).ConfigureAwait(true);

                        //Nel caso ho un riscontro di messaggio o di errore devo farlo sapere all'utente 

                        //nel caso non ci sono errori
                        if (string.IsNullOrWhiteSpace(result.errore))
                        {
                            await DisplayAlertStatic.DisplayAllertMessage(result.data, false).ConfigureAwait(true);
                            // After a successful cancel, the details page is popped so the user
                            // returns to the list.
                            await Application.Current.MainPage.Navigation.PopAsync().ConfigureAwait(true);
                        }
                        else
                        {
                            await DisplayAlertStatic.DisplayAllertMessage(result.errore, true).ConfigureAwait(true);
                        }
                        IsBusy = false;
                    }
                    catch (Exception e)
                    {

                        //Stoppo l'Esecuzione sul main thread per poter eseguire l'operazione della rimozione dell' indicator
                        await DisplayAlertStatic.DisplayAllertCatch(e.Message, "eliminaAppuntamentoMetod").ConfigureAwait(true);

                        //Fermiamo l'indicator per poter permettere all'utente di visualizzare nuovamente la pagina
                        IsBusy = false;
                    }
                }
            }
            else
            {
                //Controllo se la data di emissione della ricetta supera i 30 giorni
                CultureInfo provider = CultureInfo.CreateSpecificCulture("it-IT");
                // The emission date is parsed with the it-IT culture. A missing or malformed value
                // throws here, outside any try.
                DateTime dataAppuntamento = DateTime.Parse(appuntamento.dataEmissioneRicetta, provider);

                //prelevo i giorni di differenza tra la data dell'impegnativa e la data di adesso
                double totalTempo = (DateTime.Today - dataAppuntamento).TotalDays;

                //variabile booleana che indica se sono passati più di 30 giorni
                bool IsOld = totalTempo > 30;

                //Prima di dare l'autorizzazione controllo la prima cosa di se può fare l'annullamento dell'appuntamento
                if (appuntamento.abilitaAnnullamento)
                {
                    //Controllo se il tempo totale è meno di 30 giorni 
                    if (!IsOld)
                    {
                        // A recent prescription goes directly to eliminazioneMethod, which still
                        // asks its own confirmation.
                        eliminazioneMethod(appuntamento);
                    }
                    else if (await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.pre_annullamento, true)) { eliminazioneMethod(appuntamento); }
                }
                else
                {
                    await DisplayAlertStatic.DisplayAllertMessage(appuntamento.messaggioAnnullamento, true).ConfigureAwait(true);
                }



            }
        }


        /// <summary>
        /// Metodo per eliminare la prenotazione alpi che prende in
        /// </summary>
        /// <param name="appuntamento"></param>
        public async void eliminazioneMethod(ResponseAppuntamenti appuntamento)
        {
            //faccio una chiamata dunque prelevo che cosa si trova nel web method
            //appena ricevuto un messsaggio o un errore allora il metodo si ferma
            if (await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.AnnullamentoPrenotazioneDomanda + appuntamento.nre + "?", true).ConfigureAwait(true))
            {
                IsBusy = true;
                try
                {
                    //Setto il metodo isBusy a true per visualizzare l'ActivityIndicator
                    IsBusy = true;

                    // The cancellation is sent for utenzaSelezionata, the account the list was
                    // loaded for, not necessarily the main user.
                    Response<string> result = await Connessioni.annullaImpegnativa(appuntamento, utenzaSelezionata).ConfigureAwait(true);

                    //Nel caso ho un riscontro di messaggio o di errore devo farlo sapere all'utente 

                    //nel caso non ci sono errori
                    if (string.IsNullOrWhiteSpace(result.errore))
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(result.data, false).ConfigureAwait(true);
                        await Application.Current.MainPage.Navigation.PopAsync().ConfigureAwait(true);
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(result.errore, true).ConfigureAwait(true);
                    }
                    IsBusy = false;
                }
                catch (Exception e)
                {

                    //Stoppo l'Esecuzione sul main thread per poter eseguire l'operazione della rimozione dell' indicator
                    await DisplayAlertStatic.DisplayAllertCatch(e.Message, "eliminaAppuntamentoMetod").ConfigureAwait(true);

                    //Fermiamo l'indicator per poter permettere all'utente di visualizzare nuovamente la pagina
                    IsBusy = false;
                }
            }

        }

        /// <summary>
        /// Metodo per il download del cedolino della prenotazione
        /// </summary>
        public async void ScaricaCedolinoMetod(object appuntamentoSelezionato)
        {
            //Utilizzo il try Catch per qualsiasi evenienza di errori che possono accadere(senza. app crasherebbe)

            IsBusy = true;
            try
            {
                //Setto il metodo isBusy a true per visualizzare l'ActivityIndicator
                IsBusy = true;

                //Nel caso in cui il file non è salvato fai scegliere all'utente di allegare l'autorizzazione di salvataggio
                if (await Permissions.CheckStatusAsync<Permissions.StorageWrite>().ConfigureAwait(true) == PermissionStatus.Denied)
                {
                    await Permissions.RequestAsync<Permissions.StorageWrite>().ConfigureAwait(true);
                }

                Response<bool> fileSalvato = await Connessioni.ScaricaIlCedolino(appuntamentoSelezionato as ResponseAppuntamenti, utenzaSelezionata).ConfigureAwait(true);
                // Only an error is reported here. A successful save shows no message from this
                // method.
                if (!string.IsNullOrWhiteSpace(fileSalvato.errore))
                {

                    await DisplayAlertStatic.DisplayAllertMessage(fileSalvato.errore, true).ConfigureAwait(true);
                }
                IsBusy = false;
            }
            catch (Exception e)
            {
                //Nel caso in cui ci sono errori avvio il dialog per poter mostrare quest'ultimo
                //In modo che possiamo avvertire l'utente di quello che è successo
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "ScaricaCedolinoMetod - WebHospital").ConfigureAwait(true);
                IsBusy = false;
            }

        }

        public async Task RicezioneContatti()
        {
            // The contact list must be filled before its Count is read below.
            await RiempiListaContatti().ConfigureAwait(true);

            //TIPIOLOGIA ERRORE : CONTROLLO DEI CONTATTI: IN QUESTO CASO 
            //NEL CASO IN CUI LA LISTA DEI CONTATTI NON E' RIEMPITA O E' A ZERO E DI CONSEGUENZA DEVO PRENDERE
            //COME RIFERIMENTO LA UTENZA PRINCIPALE
            if (DatiContatti.ListaContatti.Count == 0)
            {
                //in base all'app che ho preso in coniderazione prendo il valore del codice fiscale 
                utenzaSelezionata = DatiContatti.UtenzaPrincipale;
                // When the user has no contacts, the main account is used both as the selection
                // and as the request target.
                ContattoSelezionato = DatiContatti.UtenzaPrincipale;
                RicezioneAppuntamenti(DatiContatti.UtenzaPrincipale);
            }
        }

        /// <summary>
        /// Aggiungo la prenotazione nel calendario
        /// </summary>
        /// <param name="appuntamentoSelezionato"></param>
        public async void AggiuntaAlCalendarioMethod(object appuntamentoSelezionato)
        {
            ResponseAppuntamenti appuntamento = appuntamentoSelezionato as ResponseAppuntamenti;

            //Salvo il tutto all'interno di un calendario
            Ical.Net.Calendar calendar = new Ical.Net.Calendar();

            if (Device.RuntimePlatform == "iOS")
            {
                // On iOS, calendar access is requested through the platform service before any
                // event is written.
                await DependencyService.Get<IEventIOS>().Request().ConfigureAwait(true);
            }


            //Impostiamo il notification
            Alarm alarm = new Alarm
            {
                Summary = "Hai un appuntamento domani",
                Action = "DISPLAY",
                Trigger = new Ical.Net.DataTypes.Trigger(Ical.Net.DataTypes.Duration.FromHours(-15))
            };




            //Iteriamo tutta la lista di impegnative nel caso ci siano piu appuntamenti nel JSON 
            // Salvo il tutto all'interno di un calendario
            if (appuntamento != null)
            {
                for (int c = 0; c < appuntamento.appuntamenti.Count; c++)
                {
                    // A visit with a time becomes a one-hour event starting at that time. Without
                    // a time, start and end are both the visit day, as a date-only value.
                    if (!string.IsNullOrWhiteSpace(appuntamento.appuntamenti[c].oraAppuntamento))
                    {
                        calendar.Events.Add(new CalendarEvent
                        {
                            Summary = "Appuntamento " + appuntamento.appuntamenti[c].desPrestazione,
                            Class = "PUBLIC",
                            Status = "CONFIRMED",
                            Alarms = { alarm },
                            Location = appuntamento.appuntamenti[c].reparto.ubicazioneReparto + ", " + StruttureResources.strutturaPreferita.nomeStruttura,
                            Created = new Ical.Net.DataTypes.CalDateTime(DateTime.UtcNow),
                            Description = appuntamento.appuntamenti[c].desPrestazione + " " + appuntamento.appuntamenti[c].reparto.desReparto,
                            Start = new Ical.Net.DataTypes.CalDateTime(DateTime.ParseExact(appuntamento.appuntamenti[c].dataAppuntamento + " " + appuntamento.appuntamenti[c].oraAppuntamento, "dd/MM/yyyy HH:mm", StaticVariable.cultureInfo)),
                            End = new Ical.Net.DataTypes.CalDateTime(DateTime.ParseExact(appuntamento.appuntamenti[c].dataAppuntamento + " " + appuntamento.appuntamenti[c].oraAppuntamento, "dd/MM/yyyy HH:mm", StaticVariable.cultureInfo)).AddHours(1),
                            Uid = Guid.NewGuid().ToString()
                        });
                    }
                    else
                    {
                        calendar.Events.Add(new CalendarEvent
                        {
                            Summary = "Appuntamento " + appuntamento.appuntamenti[c].desPrestazione,
                            Class = "PUBLIC",
                            Status = "CONFIRMED",
                            Alarms = { alarm },
                            Location = appuntamento.appuntamenti[c].reparto.ubicazioneReparto + ", " + StruttureResources.strutturaPreferita.nomeStruttura,
                            Created = new Ical.Net.DataTypes.CalDateTime(DateTime.UtcNow),
                            Description = appuntamento.appuntamenti[c].desPrestazione + " " + appuntamento.appuntamenti[c].reparto.desReparto,
                            Start = new Ical.Net.DataTypes.CalDateTime(DateOnly.FromDateTime(DateTime.ParseExact(appuntamento.appuntamenti[c].dataAppuntamento, "dd/MM/yyyy", StaticVariable.cultureInfo))),
                            End = new Ical.Net.DataTypes.CalDateTime(DateOnly.FromDateTime(DateTime.ParseExact(appuntamento.appuntamenti[c].dataAppuntamento, "dd/MM/yyyy", StaticVariable.cultureInfo))),
                            Uid = Guid.NewGuid().ToString()
                        });
                    }
                }
            }
            // On iOS the events are saved one by one through the platform service. Elsewhere the
            // whole calendar is written out by DownloadClass.
            if (Device.RuntimePlatform == "iOS")
            {
                // Index c is used both for calendar.Events and for appuntamento.appuntamenti. This
                // relies on one event having been added per visit, in the same order.
                for (int c = 0; c < calendar.Events.Count; c++)
                {
                    // The start and end computed for the event are passed, so the time of day
                    // reaches the iOS event.
                    await DependencyService.Get<IEventIOS>().SaveAndView(calendar.Events[c].Start.Value, calendar.Events[c].End.Value, calendar.Events[c].Summary, calendar.Events[c].Description, calendar.Events[c].Location).ConfigureAwait(true);

                }

            }
            else
            {
                //Iniziamo la scrittura dell'oggetto calendario all'interno del file system
                await DownloadClass.AggiungiAlCalendario(calendar, appuntamento).ConfigureAwait(true);
            }

        }
    }

    /// <summary>
    /// Classe per analizzare il prossimo appuntamento
    /// </summary>
    public class ResponseProssimoAppuntamento
    {
        /// <summary>
        /// Both values are plain strings, and the date is not parsed by this class.
        /// </summary>
        public String descrizione { get; set; }
        public String dataAppuntamento { get; set; }
    }
}
