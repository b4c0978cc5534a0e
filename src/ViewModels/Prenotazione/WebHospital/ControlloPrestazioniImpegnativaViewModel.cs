/*
 * Checks which prescribed services the preferred structure can deliver before the
 * first-availability search, and lets the user pick one option for each service that has several.
 * The constructor stores the selected contact and the preferred structure name, then starts
 * ControlloErogabilita without awaiting it. That call fills ListaPrestazioniErogabili: it copies
 * the data of entries with exactly one option and marks entries with several as needing a tap.
 * Tapping a multi-option entry opens ListaPrestazioneOReparti with this view model, and
 * AggiornaLista swaps a chosen option into the list. The Avanti button is shown only when every
 * entry has a non-blank department description, and VaiDisponibilitaMethod then sends the list to
 * the search and opens the confirmation page.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.Prenotazione.WebHospital;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.StruttureResources;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.Views.Home;
using AlleLin.Views.Prenotazione.WebHospital;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Prenotazione.WebHospital
{
    /// <summary>
    /// viewModel della pagina che controlla le impegnative Webhospital
    /// </summary>
    public class ControlloPrestazioniImpegnativaViewModel : BaseViewModel
    {
        #region proprietà widget

        /// <summary>
        /// Starts as an empty collection so the foreach in VaiDisponibilitaMethod and the count
        /// checks do not see null before the server replies.
        /// </summary>
        private ObservableCollection<ResponseListPrestazioni> _listaPrestazioniErogabili = new ObservableCollection<ResponseListPrestazioni>();
        public ObservableCollection<ResponseListPrestazioni> ListaPrestazioniErogabili
        {
            get => _listaPrestazioniErogabili;
            set
            {
                _listaPrestazioniErogabili = value;
                NotifyPropertyChanged(nameof(ListaPrestazioniErogabili));
            }
        }

        private DatiUtenza _contattoSelezionato = new DatiUtenza();
        public DatiUtenza ContattoSelezionato
        {
            get => _contattoSelezionato;
            set
            {
                _contattoSelezionato = value;
                NotifyPropertyChanged(nameof(ContattoSelezionato));
            }
        }

        /// <summary>
        /// Filled once in the constructor from StruttureResources.strutturaPreferita.nomeStruttura.
        /// </summary>
        public string StrutturaPreferita
        {
            get => _strutturaPref;
            set
            {
                _strutturaPref = value;
                NotifyPropertyChanged(nameof(StrutturaPreferita));
            }
        }

        private bool _isBusy;
        private string _strutturaPref;
        private bool _isVisibleMorePrestazioni;
        private bool _isVisibleButtonAvanti;

        #endregion

        #region proprietà binding
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                NotifyPropertyChanged(nameof(IsBusy));
            }
        }

        public bool IsVisibleMorePrestazioni
        {
            get => _isVisibleMorePrestazioni;
            set
            {
                _isVisibleMorePrestazioni = value;
                NotifyPropertyChanged(nameof(IsVisibleMorePrestazioni));
            }
        }

        public bool IsVisibleButtonAvanti
        {
            get => _isVisibleButtonAvanti;
            set
            {
                _isVisibleButtonAvanti = value;
                NotifyPropertyChanged(nameof(IsVisibleButtonAvanti));
            }
        }
        #endregion

        /// <summary>
        /// ControlloErogabilita runs synchronously until its first await and then returns, so the
        /// three commands are assigned while the server check is still pending.
        /// </summary>
        public ControlloPrestazioniImpegnativaViewModel(DatiUtenza contattoSelezionato)
        {
            ContattoSelezionato = contattoSelezionato;
            StrutturaPreferita = StruttureResources.strutturaPreferita.nomeStruttura;
            ControlloErogabilita();
            PrestazioneSelezionataCommand = new Command(SelezionaPrestazioneMethod);
            AnnullaImpegnativa = new Command(AnnullaImpegnativaMethod);
            VaiDisponibilitaCommand = new Command(VaiDisponibilitaMethod);

        }

        #region commands
        public Command PrestazioneSelezionataCommand { get; set; }
        public Command AnnullaImpegnativa { get; set; }
        public Command VaiDisponibilitaCommand { get; set; }

        #endregion
        #region metods
        /// <summary>
        /// Matches AnnullaImpegnativaMethod in ConfermaDisponibilitaViewModel except for the flag
        /// passed with the success alert and the tag in the catch alert.
        /// </summary>
        public async void AnnullaImpegnativaMethod()
        {
            try
            {
                var annulla = await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.AnnullamentoPrenotazioneDomanda, true).ConfigureAwait(true);
                if (annulla)
                {
                    IsBusy = true;
                    var response = await Connessioni.annullaPrenotazioneSospesa().ConfigureAwait(true);
                    if (string.IsNullOrWhiteSpace(response.errore))
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(response.data, true).ConfigureAwait(true);
                        Application.Current.MainPage = new NavigationPage(new HomePageTabbed());
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(response.errore,true).ConfigureAwait(true);
                    }

                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "AnnullaImpegnativaMethod", false).ConfigureAwait(true);
                IsBusy = false;
            }
        }
        /// <summary>
        /// Mostra la pagina con le prestazioni selezionate OPPURE NO
        /// </summary>
        /// <param name="prestazioneSelezionata"></param>
        public void SelezionaPrestazioneMethod(object prestazioneSelezionata)
        {
            // Expects Syncfusion ListView ItemTappedEventArgs; only entries with more than one
            // option open the selection page, and taps on entries with one option or none do
            // nothing.
            var app = ((prestazioneSelezionata as Syncfusion.ListView.XForms.ItemTappedEventArgs).ItemData as ResponseListPrestazioni);
            //eseguo solo se la prestazione ha più di una prestazione 
            if (app != null && app.listaPrestazioni != null && app.listaPrestazioni.Count > 1)
            {
                // PushAsync is not awaited; passing this gives the pushed page a reference back to
                // this view model and its list.
                Application.Current.MainPage.Navigation.PushAsync(new ListaPrestazioneOReparti(app,this));
            }
        }

        /// <summary>
        /// Vado verso la ricerca con la prima disponibilità
        /// </summary>
        public async void VaiDisponibilitaMethod() 
        {
            IsBusy = true;
            var conertitore=new List<PrestazioniWebHospital>();
            // Copies the bound entries into a plain List<PrestazioniWebHospital>, the type that
            // RicercaPimaDisponibilita takes.
            foreach (var prenotazioni in ListaPrestazioniErogabili)
            {
                conertitore.Add(prenotazioni);
            }
            var response = await Connessioni.RicercaPimaDisponibilita(conertitore).ConfigureAwait(true);
            if (string.IsNullOrWhiteSpace(response.errore))
            {
                //torno indietro e vado alla conferma disponibilità
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The confirmation view model is built from response.data; IsBusy is cleared
                    // only after the push finishes on the main thread.
                    var conferma = new ConfermaDisponibilitaViewModel(response.data);
                    var appPage = new ConfermaDisponibilita();
                    appPage.BindingContext = conferma;
                    await Application.Current.MainPage.Navigation.PushAsync(appPage).ConfigureAwait(true);
                    IsBusy = false;
                });
            }
            else
            {
                await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
                IsBusy = false;
            }
        }

        /// <summary>
        /// controllo erogabilità delle prestazioni
        /// </summary>
        public async void ControlloErogabilita()
        {
            try
            {
                // Keeps Avanti hidden until the completeness count below shows that every entry
                // has a department.
                IsVisibleButtonAvanti = false;
                var response = await Connessioni.ControlloPrestazioni().ConfigureAwait(true);
                if (string.IsNullOrWhiteSpace(response.errore))
                {
                    // An empty erogabili list takes the non-bookable path: an alert, a pop of this
                    // page, and then cancellation of the suspended booking.
                    if (response.data.erogabili.Count > 0)
                    {
                        foreach (var mlp in response.data.erogabili)
                        {
                            // Each multi-option entry shows its own alert, so three such entries
                            // give three alerts in a row; the entry is then marked red, and its
                            // description is replaced by a prompt to tap it.
                            if (mlp.listaPrestazioni.Count > 1)
                            {
                                await DisplayAlertStatic.DisplayAllertMessage(Vocabolario.piu_reparti,true).ConfigureAwait(true);
                                mlp.IsVisiblecolor = false;
                                mlp.IsVisiblecolorDesPrestRed = true;
                                mlp.desPrestazione = " Clicca per selezionare la prestazione";
                                mlp.IsVisibleMessaggioClick = true;
                            }
                            else if (mlp.listaPrestazioni.Count == 1)
                            {
                                // With a single option, its codes, description and department are
                                // copied onto the entry, so the entry counts as filled; an entry
                                // with zero options is left as it is.
                                mlp.codNazionale = mlp.listaPrestazioni[0].codNazionale;
                                mlp.codRegionale = mlp.listaPrestazioni[0].codRegionale;
                                mlp.desPrestazione = mlp.listaPrestazioni[0].desPrestazione;
                                mlp.codPrestazione = mlp.listaPrestazioni[0].codPrestazione;
                                mlp.reparto = mlp.listaPrestazioni[0].reparto;
                            }
                        }
                        //se non erogabile faccio vedere il rpolba
                        if (response.data.nonErogabili.Count > 0)
                        {
                            // Lists the non-deliverable services one per line; the count then
                            // chooses the plural message (more than one) or the singular one.
                            var esamiNonErogabili = "";
                            for (int i = 0; i < response.data.nonErogabili.Count; i++)
                            {
                                esamiNonErogabili = esamiNonErogabili + response.data.nonErogabili[i].desPrestazione + "\n";
                            }
                            if (response.data.nonErogabili.Count > 1)
                            {
                                await DisplayAlertStatic.DisplayAllertMessage(Vocabolario.PrestazioniNonErogabiliDallaStrutturaControlloImpegnativa + esamiNonErogabili,true).ConfigureAwait(true);
                            }
                            else
                            {
                                await DisplayAlertStatic.DisplayAllertMessage(Vocabolario.PrestazioneNonErogabileDallaStrutturaControlloImpegnativa + esamiNonErogabili,true).ConfigureAwait(true);
                            }
                        }
                        // Assigned after the loop, so the binding receives entries that are
                        // already adjusted.
                        ListaPrestazioniErogabili = response.data.erogabili;

                        //cotrollo se sono tutte piene
                        var controllo = 0;
                        // Counts entries whose reparto.desReparto is not blank; e.g. 3 entries
                        // with 2 filled give controllo 2, which is not 3, so Avanti stays hidden.
                        for (int i = 0; i < ListaPrestazioniErogabili.Count; i++)
                        {
                            if (!string.IsNullOrWhiteSpace(ListaPrestazioniErogabili[i].reparto.desReparto))
                                controllo++;
                        }
                        if (controllo == ListaPrestazioniErogabili.Count)
                        {
                            IsVisibleButtonAvanti = true;
                        }
                        else
                        {
                            IsVisibleButtonAvanti = false;
                        }
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(Vocabolario.PrestazioniNonPrenotabiliTramiteApp,true).ConfigureAwait(true);
                        // The page is popped before the cancel call, and an error from the cancel
                        // call is ignored without any alert.
                        await Application.Current.MainPage.Navigation.PopAsync().ConfigureAwait(true);
                        //annullo la prenotazione inviando lo state
                        var annullaPren = await Connessioni.annullaPrenotazioneSospesa().ConfigureAwait(true);
                        if (string.IsNullOrWhiteSpace(annullaPren.errore))
                        {
                            await DisplayAlertStatic.DisplayAllertMessage(annullaPren.data, false).ConfigureAwait(true);
                        }
                    }

                }
                else
                {
                    // A server error takes the same path as an empty list: alert, pop, then cancel
                    // the suspended booking.
                    await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
                    await Application.Current.MainPage.Navigation.PopAsync().ConfigureAwait(true);
                    //annullo la prenotazione inviando lo state
                    var annullaPren = await Connessioni.annullaPrenotazioneSospesa().ConfigureAwait(true);
                    if (string.IsNullOrWhiteSpace(annullaPren.errore))
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(annullaPren.data, false).ConfigureAwait(true);
                    }
                }
            }
            catch (Exception ex)
            {
                // IsBusy is never set in this method, so there is no busy flag to reset on
                // failure.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "ControlloErogabilita", true).ConfigureAwait(true);
            }
        }
        /// <summary>
        /// aggiorno la lista degli erogabili solo quando l'utente preme su un prestazione che poi inserisco nella lista
        /// </summary>
        /// <param name="prestazioneSelezionata">la prestazione selezionata che notifcherò nella lista</param>
        public void AggiornaLista(PrestazioniWebHospital prestazioneSelezionata)
        {
            // Builds a new collection in which every entry whose codNazionale matches the chosen
            // option becomes a new object carrying that option's data; its listaPrestazioni is
            // kept so it can be picked again, and all other entries are reused by reference.
            var converitore = new ObservableCollection<ResponseListPrestazioni>();
            for (int i = 0; i < ListaPrestazioniErogabili.Count; i++)
            {
                var appoggio = new ResponseListPrestazioni();
                if (ListaPrestazioniErogabili[i].codNazionale == prestazioneSelezionata.codNazionale)
                {
                    appoggio.codNazionale = prestazioneSelezionata.codNazionale;
                    appoggio.codRegionale = prestazioneSelezionata.codRegionale;
                    appoggio.desPrestazione = prestazioneSelezionata.desPrestazione;
                    appoggio.IsVisiblecolorDesPrestRed = false;
                    appoggio.IsVisiblecolor = true;
                    appoggio.IsVisibleMessaggioClick = true;
                    appoggio.codPrestazione = prestazioneSelezionata.codPrestazione;
                    appoggio.reparto = prestazioneSelezionata.reparto;
                    appoggio.listaPrestazioni = ListaPrestazioniErogabili[i].listaPrestazioni;
                }
                else
                {
                    appoggio = ListaPrestazioniErogabili[i];
                }
                converitore.Add(appoggio);
            }
            // Setting null before the new collection raises two change notifications, so bound
            // views drop the old list and reload it in full.
            ListaPrestazioniErogabili = null;
            ListaPrestazioniErogabili = converitore;
            // Same completeness check as in ControlloErogabilita; once the last multi-option entry
            // gets a department, the count equals the total and Avanti appears.
            var controllo = 0;
            for (int i = 0; i < ListaPrestazioniErogabili.Count; i++)
            {
                if (!string.IsNullOrWhiteSpace(ListaPrestazioniErogabili[i].reparto.desReparto))
                    controllo++;
            }
            if (controllo == ListaPrestazioniErogabili.Count)
            {
                IsVisibleButtonAvanti = true;
            }
            else
            {
                IsVisibleButtonAvanti = false;
            }
        }
        #endregion
    }
}
