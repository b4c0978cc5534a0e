/*
 * View model for the page that starts a booking. The user picks a contact, or the main user is
 * taken when there are no others, and enters the two prescription codes by typing or scanning.
 * Sending runs one of four take-in-charge server calls, chosen by the booking flow number of the
 * preferred facility, and pushes the page for that flow. A contact with no citizenship cannot
 * send: a nations panel opens, and picking a nation saves it through ModificaContatto.
 * ContattoSelezionato is the state every step reads, and RicezioneContattiAsync fills the contact
 * list and may pick the contact itself.
 */
using AlleLin.Models;
using AlleLin.Models.BooleanDiControllo;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.Models.ResponseConnessioni.Asl.Screening;
using AlleLin.Models.StruttureResources;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.ViewModels.Prenotazione.FennoDex;
using AlleLin.ViewModels.Prenotazione.Asl;
using AlleLin.ViewModels.Prenotazione.WebHospital.Alpi;
using AlleLin.ViewModels.Prenotazione.PridaNex;
using AlleLin.Views.Camera;
using AlleLin.Views.Prenotazione;
using AlleLin.Views.Prenotazione.FennoDex;
using AlleLin.Views.Prenotazione.Asl;
using AlleLin.Views.Prenotazione.PridaNex;
using Plugin.Permissions.Abstractions;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using StaticClass = AlleLin.Models.StaticClass;

namespace AlleLin.ViewModels.Prenotazione
{
    /// <summary>
    /// NotifyPropertyChanged and ReUPPanel are not declared here and come from the PannelViewModel
    /// base class. Every property setter below raises change notification through it after storing
    /// the value.
    /// </summary>
    public class PrenotazioneViewModel : PannelViewModel
    {
        // Variable
        bool _IsVisiblePanelNazioni;
        /// <summary>
        /// Backs IsVisibleBackSelezionatoContatto, the "Back" layout, even though its name drops
        /// the word Back.
        /// </summary>
        bool _isVisibleSelezionatoContatto;
        /// <summary>
        /// Backs IsVisibleErrorPriCodImpegnativa; nothing in this class sets it.
        /// </summary>
        bool _isVisibleErrorPriCodImpegnativa;
        bool _isVisibleErrorSecCodImpegnativa;
        bool _isVisibleButtonInvia;
        /// <summary>
        /// Backs IsVisibleFrontSelezionatoContatto. Every place that sets it here makes it the
        /// opposite of the Back flag.
        /// </summary>
        bool _isVisibleFrontSelezionatoContatto;
        bool _isBusy;
        /// <summary>
        /// Set to true when the chosen contact has no citizenship, so the nations list can be
        /// shown. It is set back to false only after a citizenship has been saved successfully.
        /// </summary>
        public bool IsVisiblePanelNazioni { get { return _IsVisiblePanelNazioni; } set { _IsVisiblePanelNazioni = value; NotifyPropertyChanged("IsVisiblePanelNazioni"); } }

        /// <summary>
        /// This initial value is five characters long, so it already meets the length rule in the
        /// setters below. The send button then depends only on the second code reaching ten
        /// characters.
        /// </summary>
        string _primoCodiceImpegnativa = "1500A";
        string _secondoCodiceImpegnativa = "";
        string _errorPriCodiceImpegnativaMessage = "";
        string _errorSecCodiceImpegnativaMessage = "";
        /// <summary>
        /// Filled by RicezioneContattiAsync with the main user's contact list, then published as a
        /// copy sorted by surname through ListaContatti.
        /// </summary>
        ObservableCollection<DatiUtenza> _listaContatti = new ObservableCollection<DatiUtenza>();
        /// <summary>
        /// Starts as a new, empty instance rather than null. It becomes null only when a tapped
        /// list item is not a DatiUtenza.
        /// </summary>
        DatiUtenza _contattoSelezionato = new DatiUtenza();
        /// <summary>
        /// Filled from ListaNazioniCittadinanza when the chosen contact has no citizenship.
        /// </summary>
        List<ResponseNazione> _listaNazioni = new List<ResponseNazione>();
        /// <summary>
        /// Screening campaigns of the chosen contact, replaced as a whole by
        /// RicezioneScreeningAsync.
        /// </summary>
        ObservableCollection<ListScreening> _listaScreening = new ObservableCollection<ListScreening>();
        string _screeningNote = "";
        /// <summary>
        /// Set once in the constructor from the name of the preferred facility.
        /// </summary>
        string strutturaPreferita = "";

        /// <summary>
        /// Note returned together with the screening list; ConfermaScreeningMethod shows it under
        /// the tapped campaign.
        /// </summary>
        public string ScreeningNote { get { return _screeningNote; }
            set { _screeningNote = value; NotifyPropertyChanged("ScreeningNote"); }
        }
        public ObservableCollection<ListScreening> ListaScreening { get { return _listaScreening; } set { _listaScreening = value; NotifyPropertyChanged("ListaScreening"); } }



        // METHODS
        //-------------- PROERTIES
        /// <summary>
        /// Proprietà del messaggio di errore del secondo codice impegnativa
        /// </summary>
        public string ErrorSecCodiceImpegnativaMessage { get { return _errorSecCodiceImpegnativaMessage; } set { _errorSecCodiceImpegnativaMessage = value; NotifyPropertyChanged("ErrorSecCodiceImpegnativaMessage"); } }

        /// <summary>
        /// Proprietà del messaggio di errore del primo codice impegnativa
        /// </summary>
        public string ErrorPriCodiceImpegnativaMessage { get { return _errorPriCodiceImpegnativaMessage; } set { _errorPriCodiceImpegnativaMessage = value; NotifyPropertyChanged("ErrorPriCodiceImpegnativaMessage"); } }

        /// <summary>
        /// Proprietà della struttura preferita
        /// </summary>
        public string StrutturaPreferita { get { return strutturaPreferita; } set { strutturaPreferita = value; NotifyPropertyChanged("StrutturaPreferita"); } }

        /// <summary>
        /// Proprietà errore secondo codice impegnativo
        /// </summary>
        public bool IsVisibleErrorSecCodImpegnativa { get { return _isVisibleErrorSecCodImpegnativa; } set { _isVisibleErrorSecCodImpegnativa = value; NotifyPropertyChanged("IsVisibleErrorSecCodImpegnativa"); } }

        /// <summary>
        /// Proprietà errore primo codice impegnativo
        /// </summary>
        public bool IsVisibleErrorPriCodImpegnativa { get { return _isVisibleErrorPriCodImpegnativa; } set { _isVisibleErrorPriCodImpegnativa = value; NotifyPropertyChanged("IsVisibleErrorPriCodImpegnativa"); } }

        /// <summary>
        /// Proprietà del bottone "invia impegnativa"
        /// </summary>
        public bool IsVisibleButtonInvia { get { return _isVisibleButtonInvia; } set { _isVisibleButtonInvia = value; NotifyPropertyChanged("IsVisibleButtonInvia"); } }

        /// <summary>
        /// Proprietà dello stack layout "Back" (cittadinanza)
        /// </summary>
        public bool IsVisibleBackSelezionatoContatto { get { return _isVisibleSelezionatoContatto; } set { _isVisibleSelezionatoContatto = value; NotifyPropertyChanged("IsVisibleBackSelezionatoContatto"); } }


        /// <summary>
        /// Proprietà dello stack layout "Front" (cittadinanza)
        /// </summary>
        public bool IsVisibleFrontSelezionatoContatto { get { return _isVisibleFrontSelezionatoContatto; } set { _isVisibleFrontSelezionatoContatto = value; NotifyPropertyChanged("IsVisibleFrontSelezionatoContatto"); } }

        /// <summary>
        /// Proprietà della lista contatti
        /// </summary>
        public ObservableCollection<DatiUtenza> ListaContatti { get { return _listaContatti; } set { _listaContatti = value; NotifyPropertyChanged("ListaContatti"); } }

        /// <summary>
        /// Proprietà del contatto selezionato
        /// </summary>
        public DatiUtenza ContattoSelezionato { get { return _contattoSelezionato; } set { _contattoSelezionato = value; NotifyPropertyChanged("ContattoSelezionato"); } }

        /// <summary>
        /// Proprietà dell'attesa della pagina
        /// </summary>
        public bool IsBusy { get { return _isBusy; } set { _isBusy = value; NotifyPropertyChanged("IsBusy"); } }

        /// <summary>
        /// Proprietà primo codice impegnativa
        /// </summary>
        public string PrimoCodiceImpegnativa
        {
            // Plain read. The setter below reads both codes through their getters after storing
            // the new value.
            get
            {
                return _primoCodiceImpegnativa;
            }
            set
            {
                // The field is stored before the length check so the check sees the new value. The
                // value must not be null, because its Length is read right away.
                _primoCodiceImpegnativa = value; 
                // The send button shows only when the first code has exactly 5 characters and the
                // second exactly 10. With "1500A" and a second code of 9 characters it stays
                // hidden. Typing the tenth character shows it, and an eleventh hides it again.
                if (PrimoCodiceImpegnativa.Length == 5 && SecondoCodiceImpegnativa.Length == 10)
                {
                    IsVisibleButtonInvia = true;
                }
                else
                {
                    IsVisibleButtonInvia = false;
                }
                // Notification comes after IsVisibleButtonInvia has been updated, so the button is
                // already in step when the text change is announced.
                NotifyPropertyChanged("PrimoCodiceImpegnativa");
            }
        }


        /// <summary>
        /// Proprietà secondo codice impegnativa
        /// </summary>
        public string SecondoCodiceImpegnativa
        {
            get
            {
                return _secondoCodiceImpegnativa;
            }
            set
            {
                // Same rule as in PrimoCodiceImpegnativa. This setter and that one must keep the
                // same condition, or the button would depend on which code was edited last.
                _secondoCodiceImpegnativa = value; 
                if (PrimoCodiceImpegnativa.Length == 5 && SecondoCodiceImpegnativa.Length == 10)
                {
                    IsVisibleButtonInvia = true;
                }
                else
                {
                    IsVisibleButtonInvia = false;
                }
                NotifyPropertyChanged("SecondoCodiceImpegnativa");
            }
        }


        /// <summary>
        /// Proprietà lista nazioni
        /// </summary>
        public List<ResponseNazione> ListaNazioni { get { return _listaNazioni; } set { _listaNazioni = value; NotifyPropertyChanged("ListaNazioni"); } }

        // COMMANDS
        //-------------- COMMAND


        /// <summary>
        /// Command seleziona contatto prenotazione
        /// </summary>
        public Command SelezionaContattoPrenotazione { get; set; }


        /// <summary>
        /// Command apri fotocamera primo codice
        /// </summary>
        public Command ApriFotocameraPrimoCodice { get; set; }


        /// <summary>
        /// Command apri fotocamera secondo codice
        /// </summary>
        public Command ApriFotocameraSecondoCodice { get; set; }


        /// <summary>
        /// Command invia impegnativa 
        /// </summary>
        public Command InviaImpegnativa { get; set; }


        /// <summary>
        /// Command per aprire il prompt con le note di screening
        /// </summary>
        public Command ConfermaScreeningCommand { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public PrenotazioneViewModel(bool inizializza, Grid griglia = null, ListView lista = null)
        {
            // At construction the Back flag is still false, so this makes the Front layout
            // visible.
            Task.Run(async () =>
            {
                IsVisibleFrontSelezionatoContatto = !IsVisibleBackSelezionatoContatto;
            });
            // Every command is wired to a method of this class. The methods are async void, so
            // each call runs on its own and the Command does not wait for it.
            ConfermaScreeningCommand = new Command(ConfermaScreeningMethod);
            SelezionaContattoPrenotazione = new Command(SelezionaContattoPrenotazioneMethod);
            ApriFotocameraPrimoCodice = new Command(PrimoCodiceOpenCameraMethod);
            ApriFotocameraSecondoCodice = new Command(SecondoCodiceOpenCameraMethod);
            InviaImpegnativa = new Command(InvioImpegnativaMethod);
            //----

            // Cittadinanza command------
            // Command per cittadinanza
            SelezionaNazioneCittadinanza = new Command(SelezionaCittadinanzaMethod);
            //---------
            StrutturaPreferita = StruttureResources.strutturaPreferita.nomeStruttura;

        }


        /// <summary>
        /// Propretà del command selezione cittadinanza
        /// </summary>
        public Command SelezionaNazioneCittadinanza { get; set; }


        /// <summary>
        /// Metodo per il command selezione cittadinanza
        /// </summary>
        public async void SelezionaCittadinanzaMethod(Object nazioneSelezionata)
        {
            // A null parameter is ignored. Any other object that is not a ResponseNazione is also
            // ignored by the cast below, without an alert.
            if (nazioneSelezionata != null)
            {
                try
                {
                    ResponseNazione cittadinanza = nazioneSelezionata as ResponseNazione;
                    if (cittadinanza != null)
                    {
                        // Nothing changes unless the user confirms the question. Answering no
                        // leaves the panel open.
                        if (await DisplayAlertStatic.DisplayAllertMessageQuestion("Hai selezionato " + cittadinanza.descrizione + " Confermi?").ConfigureAwait(true))
                        {
                            // The description and the istat code are written onto the chosen
                            // contact first, then the whole contact is sent to ModificaContatto.
                            ContattoSelezionato.cittadinanza = cittadinanza.descrizione;
                            ContattoSelezionato.istatCittadinanza = cittadinanza.istat;
                            Response<DatiUtenza> risposta = await Connessioni.ModificaContatto(ContattoSelezionato).ConfigureAwait(true);
                            // An empty or null errore means success; only then is the nations
                            // panel closed.
                            if (string.IsNullOrEmpty(risposta.errore))
                            {
                                await DisplayAlertStatic.DisplayAllertMessage("Integrazione anagrafica avvenuta correttamente").ConfigureAwait(true);
                                IsVisiblePanelNazioni = false;
                            }
                            else
                            {
                                await DisplayAlertStatic.DisplayAllertMessage(risposta.errore).ConfigureAwait(true);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the dialog, the server call or the contact update all end
                    // here with a single catch alert.
                    await DisplayAlertStatic.DisplayAllertCatch(ex.Message + "Si prega di riprovare", "Nazione selezionata prenotazione").ConfigureAwait(true);
                }
            }

        }

        /// <summary>
        /// Command presa in carico
        /// </summary>
        public async void InvioImpegnativaMethod()
        {
            try
            {
                // The contact must be set and must have a citizenship before any take-in-charge
                // call. Without a citizenship the nations panel is opened instead.
                if (ContattoSelezionato != null)
                {
                    IsBusy = true;
                    if (!string.IsNullOrEmpty(ContattoSelezionato.cittadinanza))
                    {
                        // Only the flow values 1 to 4 are handled. Any other value runs no case,
                        // and the method ends with IsBusy set to false.
                        switch (StruttureResources.strutturaPreferita.flussoPrenotazione)
                        {
                            case 1:
                                // Each case sends the chosen contact and both codes. A null, empty
                                // or whitespace errore counts as success.
                                Response<Models.Prenotazione.WebHospital.ImpegnativaWebHospital> risposta = await Connessioni.PresaInCarico(ContattoSelezionato, PrimoCodiceImpegnativa, SecondoCodiceImpegnativa).ConfigureAwait(true);
                                if (String.IsNullOrWhiteSpace(risposta.errore))
                                {
                                    AlleLin.Views.Prenotazione.WebHospital.ControlloPrestazioniImpegnativa paginaControlloPrest = new AlleLin.Views.Prenotazione.WebHospital.ControlloPrestazioniImpegnativa();
                                    // The page for flow 1 is built from the chosen contact only.
                                    WebHospital.ControlloPrestazioniImpegnativaViewModel controlloPrestazioniImpegnativaViewModel = new WebHospital.ControlloPrestazioniImpegnativaViewModel(ContattoSelezionato);
                                    paginaControlloPrest.BindingContext = controlloPrestazioniImpegnativaViewModel;
                                    await Application.Current.MainPage.Navigation.PushAsync(paginaControlloPrest).ConfigureAwait(true);
                                    IsBusy = false;
                                }
                                else
                                {
                                    await DisplayAlertStatic.DisplayAllertMessage(risposta.errore).ConfigureAwait(true);
                                    IsBusy = false;
                                }
                                break;
                            case 2:
                                // In flow 2 a first-availability search follows a successful
                                // take-in-charge. The page is pushed only if the search succeeds
                                // too.
                                Response<Models.Prenotazione.Asl.ImpegnativaAsl> rispostaAsl = await Connessioni.PresaInCaricoASL(ContattoSelezionato, PrimoCodiceImpegnativa, SecondoCodiceImpegnativa).ConfigureAwait(true);
                                if (String.IsNullOrWhiteSpace(rispostaAsl.errore))
                                {
                                    ConfermaDisponibilitaAsl paginaControlloPrest = new ConfermaDisponibilitaAsl();
                                    Response<List<List<Models.ResponseConnessioni.Asl.ResponseAppuntamentiPrenotazioneAsl>>> rispostaDisponibilita = await Connessioni.RicercaPrimaDisponibilitaAsl().ConfigureAwait(true);
                                    if (string.IsNullOrWhiteSpace(rispostaDisponibilita.errore))
                                    {
                                        ConfermaPrimaDisponibilitaAslModelView confermaModelView = new ConfermaPrimaDisponibilitaAslModelView(rispostaDisponibilita.data);
                                        paginaControlloPrest.BindingContext = confermaModelView;
                                        await Application.Current.MainPage.Navigation.PushAsync(paginaControlloPrest).ConfigureAwait(true);
                                        IsBusy = false;
                                    }
                                    else
                                    {
                                        // The availability search failed, so the booking left
                                        // pending by the take-in-charge is cancelled.
                                        // AnnullaImpegnativaMethod is async void and is not
                                        // awaited: it runs alongside the alert and sets IsBusy
                                        // itself when it finishes.
                                        AnnullaImpegnativaMethod();
                                        await DisplayAlertStatic.DisplayAllertMessage(rispostaDisponibilita.errore, true).ConfigureAwait(true);
                                        IsBusy = false;
                                    }
                                }
                                else
                                {
                                    // When the take-in-charge itself fails in flow 2, only the
                                    // error is shown and no cancel request is sent.
                                    await DisplayAlertStatic.DisplayAllertMessage(rispostaAsl.errore, true).ConfigureAwait(true);
                                    IsBusy = false;
                                }

                                break;
                            case 3:
                                // Flow 3 mirrors flow 2. A successful take-in-charge is followed
                                // by a request for the offer list, and a failed offer request
                                // cancels the pending booking.
                                Response<Models.Prenotazione.PridaNex.ImpegnativaPridaNex> rispostaPridaNex = await Connessioni.PresaInCaricoPridaNex(ContattoSelezionato, PrimoCodiceImpegnativa, SecondoCodiceImpegnativa).ConfigureAwait(true);
                                if (String.IsNullOrWhiteSpace(rispostaPridaNex.errore))
                                {
                                    PropostePridaNex paginaControlloPrest = new PropostePridaNex();
                                    Response<List<List<Models.Prenotazione.PridaNex.ListaPropostePridaNex>>> rispostaPridaNexControlloPrestazioni = await Connessioni.ListaOffertePridaNex("").ConfigureAwait(true); ;
                                    if (String.IsNullOrWhiteSpace(rispostaPridaNexControlloPrestazioni.errore))
                                    {
                                        // The offer list arrives as a list of lists and is handed
                                        // unchanged to the proposals view model.
                                        AlleLin.ViewModels.Prenotazione.PridaNex.PropostaPridaNexViewModel controlloPrestazioniImpegnativaPridaNex = new AlleLin.ViewModels.Prenotazione.PridaNex.PropostaPridaNexViewModel(rispostaPridaNexControlloPrestazioni.data);
                                        paginaControlloPrest.BindingContext = controlloPrestazioniImpegnativaPridaNex;
                                        await Application.Current.MainPage.Navigation.PushAsync(paginaControlloPrest).ConfigureAwait(true);
                                        IsBusy = false;
                                    }
                                    else
                                    {
                                        AnnullaImpegnativaMethod();
                                        await DisplayAlertStatic.DisplayAllertMessage(rispostaPridaNexControlloPrestazioni.errore, true).ConfigureAwait(true);
                                        IsBusy = false;
                                    }
                                }
                                else
                                {
                                    await DisplayAlertStatic.DisplayAllertMessage(rispostaPridaNex.errore, true).ConfigureAwait(true);
                                    IsBusy = false;
                                }
                                break;
                            case 4:
                                // Unlike flows 2 and 3, flow 4 sends a cancel request when the
                                // take-in-charge call itself fails.
                                Response<Models.Prenotazione.FennoDex.ImpegnativaFennoDex> rispostaFennoDex = await Connessioni.PresaInCaricoFennoDex(ContattoSelezionato, PrimoCodiceImpegnativa, SecondoCodiceImpegnativa).ConfigureAwait(true);
                                if (string.IsNullOrWhiteSpace(rispostaFennoDex.errore))
                                {
                                    ControlloPrestazioniImpegnativaCyriDex paginaControlloPrest = new ControlloPrestazioniImpegnativaCyriDex();
                                    // Pushed before its view model is built: the check in that
                                    // constructor may pop the page at once.
                                    await Application.Current.MainPage.Navigation.PushAsync(paginaControlloPrest).ConfigureAwait(true);
                                    // The view model receives the contact and the take-in-charge
                                    // data, and is bound only after the push.
                                    FennoDex.ControlloPrestazioniImpegnativaFennoDexViewModel controlloPrestazioniImpegnativaAouFredericoII = new FennoDex.ControlloPrestazioniImpegnativaFennoDexViewModel(ContattoSelezionato, rispostaFennoDex.data);
                                    paginaControlloPrest.BindingContext = controlloPrestazioniImpegnativaAouFredericoII;
                                    IsBusy = false;
                                }
                                else
                                {
                                    AnnullaImpegnativaMethod();
                                    await DisplayAlertStatic.DisplayAllertMessage(rispostaFennoDex.errore, true).ConfigureAwait(true);
                                    IsBusy = false;
                                }
                                break;
                        }


                    }
                    else
                    {
                        // The user is told the data is missing first. Then the base panel is
                        // raised and the nations panel made visible, in that order.
                        await DisplayAlertStatic.DisplayAllertMessage("Prima di continuare si raccomanda di integrare i seguenti dati").ConfigureAwait(true);
                        ReUPPanel();
                        IsVisiblePanelNazioni = true;

                    }


                }
                else
                {
                    await DisplayAlertStatic.DisplayAllertMessage("Seleziona il contatto per cui vuoi iniziare la prenotazione").ConfigureAwait(true);
                }
                // Reached on every path that throws nothing, including an unhandled flow number
                // and a missing contact. It also covers branches that already cleared the flag.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // The flag is cleared before the alert, so the busy indicator is gone while the
                // message shows.
                IsBusy = false;
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Invio impegnativa method").ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Asks the server to cancel the pending booking and shows its error, if any. Callers here
        /// do not await it, so IsBusy can go true again after they have cleared it, until the
        /// cancel completes.
        /// </summary>
        public async void AnnullaImpegnativaMethod()
        {
            try
            {
                IsBusy = true;
                Response<string> risp = await Connessioni.annullaPrenotazioneSospesa().ConfigureAwait(true);
                // Success is silent; only a non-blank errore is shown to the user.
                if (!string.IsNullOrWhiteSpace(risp.errore))
                {
                    await DisplayAlertStatic.DisplayAllertMessage(risp.errore).ConfigureAwait(true);
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Annulla impegnativa method pagina lista strutture proposte asl").ConfigureAwait(true);
                IsBusy = false;
            }
        }


        /// <summary>
        /// Command per aprire la fotocamera
        /// </summary>
        public async void PrimoCodiceOpenCameraMethod()
        {
            try
            {
                // The scan page opens only when camera permission is Granted. Any other status
                // just returns, with no message.
                PermissionStatus risposta = await Controllo.Permesso(Permission.Camera).ConfigureAwait(true);
                if (PermissionStatus.Granted == risposta)
                {
                    bool primoCodice = true;
                    // The scan page receives this view model and a flag that is true for the first
                    // code and false for the second.
                    CustomScanPage paginaFotocamera = new CustomScanPage(this, primoCodice);
                    await Application.Current.MainPage.Navigation.PushAsync(paginaFotocamera).ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Primo codice open camera").ConfigureAwait(true);
            }
        }


        /// <summary>
        /// Command per aprire la fotocamera
        /// </summary>
        public async void SecondoCodiceOpenCameraMethod()
        {
            try
            {
                PermissionStatus risposta = await Controllo.Permesso(Permission.Camera).ConfigureAwait(true);
                if (PermissionStatus.Granted == risposta)
                {
                    bool secondoCodice = false;
                    CustomScanPage paginaFotocamera = new CustomScanPage(this, secondoCodice);
                    await Application.Current.MainPage.Navigation.PushAsync(paginaFotocamera).ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Secondo codice fotocamera method").ConfigureAwait(true);
            }
        }




        /// <summary>
        /// Metodo per il command seleziona contatto prenotazione
        /// </summary>
        public async void SelezionaContattoPrenotazioneMethod(Object contattoSelezionatoPrenotazione)
        {
            if (contattoSelezionatoPrenotazione != null)
            {
                // The parameter is expected to be Syncfusion's ItemTappedEventArgs. Its ItemData
                // becomes the chosen contact, or null if it is not a DatiUtenza.
                var contatto = contattoSelezionatoPrenotazione as Syncfusion.ListView.XForms.ItemTappedEventArgs;
                ContattoSelezionato = contatto.ItemData as DatiUtenza;
                // Hides the contact list ("Back") and shows the chosen contact ("Front").
                IsVisibleBackSelezionatoContatto = false;
                IsVisibleFrontSelezionatoContatto = !IsVisibleBackSelezionatoContatto;
                // Screening is loaded before the citizenship check. Its errors are not caught in
                // this method, since there is no try block here.
                await RicezioneScreeningAsync().ConfigureAwait(true);
                // The null test guards a tapped item that was not a DatiUtenza. An empty
                // citizenship triggers loading of the nation list.
                if(ContattoSelezionato != null && String.IsNullOrEmpty(ContattoSelezionato.cittadinanza))
                {
                    Response<List<ResponseNazione>> risposta = await Connessioni.ListaNazioniCittadinanza().ConfigureAwait(true);
                    if (String.IsNullOrWhiteSpace(risposta.errore))
                    {
                        ListaNazioni = risposta.data;
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(risposta.errore).ConfigureAwait(true);
                    }
                    // The panel opens even when the nation list failed to load. In that case it
                    // keeps whatever list it held before.
                    IsVisiblePanelNazioni = true;
                    await DisplayAlertStatic.DisplayAllertMessage("Si chiede di integrare l'anagrafica con le seguenti informazioni").ConfigureAwait(true);
                }
            }

        }

        /// <summary>
        /// Shows the tapped campaign's description with the shared screening note on the next line.
        /// Taps whose ItemData is not a ListScreening do nothing.
        /// </summary>
        public async void ConfermaScreeningMethod(object obj)
        {
            try
            {
                var selection = obj as Syncfusion.ListView.XForms.ItemTappedEventArgs;
                if (selection?.ItemData is ListScreening screening)
                {
                    await DisplayAlertStatic.DisplayAllertMessage(screening.desPrestazione + "\n" + ScreeningNote).ConfigureAwait(true);
                }

            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "confermaScreeningMethod").ConfigureAwait(true);
            }
        }



        /// <summary>
        /// Loads the screening campaigns of the facility for the selected contact, when the facility offers screening.
        /// </summary>
        public async Task RicezioneScreeningAsync()
        {
            // Returns at once, leaving the previous list and note, when the screening service is
            // off.
            if (!IsEnableServizi.screening) return;
            // Uses whichever contact is chosen at call time. Exceptions from the call reach the
            // caller, and RicezioneContattiAsync catches them in its own try block.
            Response<ResponseScreening> risposta = await Connessioni.Screening(ContattoSelezionato).ConfigureAwait(true);
            if (string.IsNullOrWhiteSpace(risposta.errore))
            {
                // The note and the list are replaced together only on success. On error both keep
                // their old values.
                ScreeningNote = risposta.data.note;
                ListaScreening = risposta.data.screening;
            }
            else
            {
                await DisplayAlertStatic.DisplayAllertMessage(risposta.errore).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Metodo per chiamare la lista dei contatti
        /// </summary>
        public async Task RicezioneContattiAsync()
        {
            try
            {
                
                    // Written to the field directly, so no notification is raised yet. The sorted
                    // copy is published at the end of the method.
                    _listaContatti = StaticClass.DatiContatti.ListaContattiUtentePrincipale;
               

                // The count is taken from DatiContatti.ListaContatti, a different list from the
                // one copied above. If it has items, the contact list ("Back") is shown for the
                // user to choose.
                if (StaticClass.DatiContatti.ListaContatti.Count != 0)
                    {
                        IsVisibleBackSelezionatoContatto = true;
                    }
                    else
                    {
                        // With no other contacts the main user is chosen without a tap. Screening
                        // and the citizenship check then run as they do after a tap.
                        ContattoSelezionato = StaticClass.DatiContatti.UtenzaPrincipale;
                        await RicezioneScreeningAsync().ConfigureAwait(true);
                        if (string.IsNullOrEmpty(ContattoSelezionato.cittadinanza))
                        {
                            Response<List<ResponseNazione>> risposta = await Connessioni.ListaNazioniCittadinanza().ConfigureAwait(true);
                            if (string.IsNullOrWhiteSpace(risposta.errore))
                            {
                                ListaNazioni = risposta.data;
                            }
                            else
                            {
                                await DisplayAlertStatic.DisplayAllertMessage(risposta.errore).ConfigureAwait(true);
                            }
                            IsVisiblePanelNazioni = true;
                            await DisplayAlertStatic.DisplayAllertMessage("Si chiede di integrare l'anagrafica con le seguenti informazioni").ConfigureAwait(true);
                        }
                    }
                
                // Publishes a new collection sorted by surname, so the static list keeps its own
                // order. For example, "Rossi" then "Bianchi" becomes "Bianchi", "Rossi". OrderBy
                // is stable, so equal surnames keep their source order.
                ListaContatti = new ObservableCollection<DatiUtenza>(_listaContatti.OrderBy(x => x.cognome).ToList());

            }
            catch (Exception ex)
            {
                // A failure in any step, including the screening and nation calls, skips the
                // sorted publish. ListaContatti then keeps its previous value.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "ricezione contatti").ConfigureAwait(true);
            }
        }
    }
}
