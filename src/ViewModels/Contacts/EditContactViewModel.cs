/*
 * Edits the residence and contact details of an existing user record, with almost every bound
 * property reading and writing straight through to that record. The constructor blocks until
 * provinces, civil states and citizenship nations are loaded. It then replays the record's own
 * values through the property setters so each lookup side effect runs: a province fetches its
 * comuni, a comune copies its CAP and codes, a civil state fills its code, and a nation fills its
 * ISTAT code. Saving sends the record to the server and copies back per-field error flags and
 * messages. On full success it refreshes contacts and navigates back two pages.
 */
using AlleLin.Models;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.Models.StaticClass;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.StringResources;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Syncfusion.XForms.ProgressBar;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Contacts
{
    public class EditContactViewModel : BaseViewModel
    {
        #region -- Attributes ---
        bool _isInputPage;
        bool _isVisibleEdit;
        bool _isVisibeAutoRiempimento;
        bool _isVisibleModificaContatto = false;

        private StepStatus _stepStatus1;
        private StepStatus _stepStatus2;
        bool _isVisibleInfoPersonaliLayout;
        bool _isVisibleInfoContattoLayout = true;
        bool _isVisibleFineAggiungiContattoLayout;

        private List<ResponseProvincie> _listaProvince;
        private List<ResponseComuni> _listaComuni;
        private List<ResponseStatoCivile> _listaStatiCivili;
        private List<ResponseNazione> _listaNazioni;

        /// <summary>
        /// Placeholder that the constructor replaces with its argument; because the properties
        /// below write into this object, edits land in the same record instance the caller passed
        /// in.
        /// </summary>
        private DatiUtenza datiUtenteSelezionato = new DatiUtenza();

        string _testoMessaggioDiSuccesso = "";
        #endregion
        #region -- Costruttore --
        /// <summary>
        /// The argument is cast with as, so anything other than a DatiUtenza yields null and
        /// RiempiCampi's first access to the record throws into its catch.
        /// </summary>
        public EditContactViewModel(object datiUtenteSelezionato)
        {
            this.datiUtenteSelezionato = datiUtenteSelezionato as DatiUtenza;
            IsVisibleModificaContatto = false;


            CommandControlloDatiInfoPersonali = new Command(ModificaContattoMethod);
            CommandRitornaAllaRubrica = new Command(RitornaAllaRubrica);
            // The three lookups run one after another on a worker thread, and Wait blocks the
            // constructor until all have finished, so RiempiCampi below sees whichever lists
            // loaded; a failed lookup leaves its list null and only queues an error alert.
            Task.Run(async () =>
            {
                Response<List<ResponseProvincie>> ResponseListaProvince = await Connessioni.ListaProvince().ConfigureAwait(true);
                if (string.IsNullOrWhiteSpace(ResponseListaProvince.errore))
                {
                    ListaProvince = ResponseListaProvince.data;
                }
                else
                {
                   
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(ResponseListaProvince.errore, true).ConfigureAwait(true);
                    });
                }

                Response<List<ResponseStatoCivile>> ResponseListaStatoCivile = await Connessioni.ListaStatiCivili().ConfigureAwait(true);
                if (string.IsNullOrWhiteSpace(ResponseListaStatoCivile.errore))
                {
                    ListaStatiCivili = ResponseListaStatoCivile.data;
                }
                else
                {

                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(ResponseListaStatoCivile.errore, true).ConfigureAwait(true);
                    });
                }
                var ResponseListaNazioni = await Connessioni.ListaNazioniCittadinanza().ConfigureAwait(true);
                if (string.IsNullOrWhiteSpace(ResponseListaNazioni.errore))
                {
                    ListaNazioni = ResponseListaNazioni.data;
                }
                else
                {
                    // This alert is marshalled with BeginInvokeOnMainThread like the two above,
                    // since it runs while the constructor is blocked in Wait.
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(ResponseListaNazioni.errore, true).ConfigureAwait(true);
                    });
                }
            }).Wait();

            // Must follow the lookups because the setters it triggers search ListaProvince,
            // ListaStatiCivili and ListaNazioni.
            RiempiCampi();
        }

        #endregion
        #region -- Command --
        /// <summary>
        /// CommandControlloDatiInfoPersonali runs the save in ModificaContattoMethod;
        /// CommandRitornaAllaRubrica leaves without contacting the server.
        /// </summary>
        public Command CommandControlloDatiInfoPersonali { get; set; }
        public Command CommandRitornaAllaRubrica { get; set; }
        #endregion

        #region -- Public Attributes --
        public List<ResponseNazione> ListaNazioni
        {
            get
            {
                return _listaNazioni;
            }
            set
            {
                _listaNazioni = value;
                NotifyPropertyChanged("ListaNazioni");
            }
        }
        /// <summary>
        /// This and the other error properties wrap a flag or message stored on the record rather
        /// than on this class, so riempiCampiPostConnessione can fill them from the server reply.
        /// </summary>
        public string ErrorCittadinanzaMessage
        {
            get
            {
                return datiUtenteSelezionato.errorNazioneCittadinanzaMessage;
            }
            set
            {
                datiUtenteSelezionato.errorNazioneCittadinanzaMessage = value;
                NotifyPropertyChanged("ErrorCittadinanzaMessage");
            }
        }
        public bool IsVisibleCittadinanza
        {
            get
            {
                return datiUtenteSelezionato.errorNazioneCittadinanza;
            }
            set
            {
                datiUtenteSelezionato.errorNazioneCittadinanza = value;
                NotifyPropertyChanged("IsVisibleCittadinanza");
            }
        }
        public bool IsVisibleEdit
        {
            get
            {
                return _isVisibleEdit;
            }
            set
            {
                _isVisibleEdit = value;
                NotifyPropertyChanged("IsVisibleEdit");
            }
        }
        public bool IsVisibleModificaContatto
        {
            get
            {
                return _isVisibleModificaContatto;
            }
            set
            {
                _isVisibleModificaContatto = value;
                NotifyPropertyChanged("IsVisibleModificaContatto");
            }
        }
        public string TestoMessaggioDiSuccesso
        {
            get
            {
                return _testoMessaggioDiSuccesso;
            }
            set
            {
                _testoMessaggioDiSuccesso = value;
                NotifyPropertyChanged("TestoMessaggioDiSuccesso");
            }
        }
        //DATI
        public List<ResponseProvincie> ListaProvince
        {
            get
            {
                return _listaProvince;
            }
            set
            {
                _listaProvince = value;
                NotifyPropertyChanged("ListaProvince");
            }
        }
        public List<ResponseComuni> ListaComuni
        {
            get { return _listaComuni; }
            set
            {
                _listaComuni = value;
                NotifyPropertyChanged("ListaComuni");
            }
        }
        public List<ResponseStatoCivile> ListaStatiCivili
        {
            get
            {
                return _listaStatiCivili;
            }
            set
            {
                _listaStatiCivili = value;
                NotifyPropertyChanged("ListaStatiCivili");
            }
        }
        public bool IsVisibleInfoPersonaliLayout
        {
            get
            {
                return _isVisibleInfoPersonaliLayout;
            }
            set
            {
                _isVisibleInfoPersonaliLayout = value;
                NotifyPropertyChanged("IsVisibleInfoPersonaliLayout");
            }
        }
        public bool IsVisibleInfoContattoLayout
        {
            get
            {
                return _isVisibleInfoContattoLayout;
            }
            set
            {
                _isVisibleInfoContattoLayout = value;
                NotifyPropertyChanged("IsVisibleInfoContattoLayout");
            }
        }
        public bool IsVisibleFineAggiungiContattoLayout
        {
            get
            {
                return _isVisibleFineAggiungiContattoLayout;
            }
            set
            {
                _isVisibleFineAggiungiContattoLayout = value;
                NotifyPropertyChanged("IsVisibleFineAggiungiContattoLayout");
            }
        }
        public StepStatus StatusStep1
        {
            get
            {
                return _stepStatus1;
            }
            set
            {
                _stepStatus1 = value;
                NotifyPropertyChanged("StatusStep1");
            }
        }

        public StepStatus StatusStep2
        {
            get
            {
                return _stepStatus2;
            }
            set
            {
                _stepStatus2 = value;
                NotifyPropertyChanged("StatusStep2");
            }
        }
        /// <summary>
        /// A non-blank province starts configuraListaComuni, which runs synchronously up to its
        /// network call, so ListaComuni is already reset to an empty list and the province ISTAT
        /// code stored when this setter returns; the comuni arrive later.
        /// </summary>
        public string ProvinciaResidenza
        {
            get => datiUtenteSelezionato.provinciaResidenza;
            set
            {
                datiUtenteSelezionato.provinciaResidenza = value;
                if (!string.IsNullOrWhiteSpace(datiUtenteSelezionato.provinciaResidenza))
                {
                    configuraListaComuni();
                }
                NotifyPropertyChanged("ProvinciaResidenza");
            }
        }
        public string ErrorProvinciaResidenzaMessage
        {
            get
            {
                return datiUtenteSelezionato.errorProvinciaResidenzaMessage;
            }
            set
            {
                datiUtenteSelezionato.errorProvinciaResidenzaMessage = value;
                NotifyPropertyChanged("ErrorProvinciaResidenzaMessage");
            }
        }
        public bool IsVisibleProvinciaResidenza
        {
            get
            {
                return datiUtenteSelezionato.errorProvinciaResidenza;
            }
            set
            {
                datiUtenteSelezionato.errorProvinciaResidenza = value;
                NotifyPropertyChanged("IsVisibleProvinciaResidenza");
            }
        }
        public string ComuneResidenza
        {
            // Shown upper-cased; a null comune stays null because of the null-conditional call.
            get => datiUtenteSelezionato.comuneResidenza?.ToUpper();
            set
            {
                // configuraComuneSelezionato searches whatever ListaComuni holds at this moment,
                // so while a province's comuni are still loading, no codes are copied.
                datiUtenteSelezionato.comuneResidenza = value;
                if (!string.IsNullOrWhiteSpace(datiUtenteSelezionato.comuneResidenza))
                {
                    configuraComuneSelezionato();
                }
                NotifyPropertyChanged("ComuneResidenza");
            }
        }
        public string Cittadinanza
        {

            // There is no null check here, which is why RiempiCampi turns a null or empty
            // cittadinanza into an empty string before it assigns this property.
            get => datiUtenteSelezionato.cittadinanza.ToUpper();
            set
            {
                // A non-blank value is matched case-insensitively against ListaNazioni and, on a
                // match, replaced by the list's own spelling together with its ISTAT code.
                datiUtenteSelezionato.cittadinanza = value;
                if (!string.IsNullOrWhiteSpace(datiUtenteSelezionato.cittadinanza))
                {
                    configuraNazioneSelezionata();
                }
                NotifyPropertyChanged("Cittadinanza");
            }
        }
        public string ErrorComuneResidenzaMessage
        {
            get
            {
                return datiUtenteSelezionato.errorComuneResidenzaMessage;
            }
            set
            {
                datiUtenteSelezionato.errorComuneResidenzaMessage = value;
                NotifyPropertyChanged("ErrorComuneResidenzaMessage");
            }
        }
        public bool IsVisibleComuneResidenza
        {
            get
            {
                return datiUtenteSelezionato.errorComuneResidenza;
            }
            set
            {
                datiUtenteSelezionato.errorComuneResidenza = value;
                NotifyPropertyChanged("IsVisibleComuneResidenza");
            }
        }
        public string IndirizzoResidenza
        {
            get => datiUtenteSelezionato.indirizzoResidenza;
            set
            {
                datiUtenteSelezionato.indirizzoResidenza = value;
                NotifyPropertyChanged("IndirizzoResidenza");
            }
        }
        public string ErrorIndirizzoResidenzaMessage
        {
            get
            {
                return datiUtenteSelezionato.errorIndirizzoResidenzaMessage;
            }
            set
            {
                datiUtenteSelezionato.errorIndirizzoResidenzaMessage = value;
                NotifyPropertyChanged("ErrorIndirizzoResidenzaMessage");
            }
        }
        public bool IsVisibleIndirizzoResidenza
        {
            get
            {
                return datiUtenteSelezionato.errorIndirizzoResidenza;
            }
            set
            {
                datiUtenteSelezionato.errorIndirizzoResidenza = value;
                NotifyPropertyChanged("IsVisibleIndirizzoResidenza");
            }
        }
        public string StatoCivile
        {
            get => datiUtenteSelezionato.statoCivile;
            set
            {
                datiUtenteSelezionato.statoCivile = value;
                // Matches the description exactly against ListaStatiCivili and copies the first
                // match's id into codStatoCivile; no match leaves the previous code, and a list
                // that failed to load is null, so the loop throws to the caller.
                if (!string.IsNullOrWhiteSpace(datiUtenteSelezionato.statoCivile))
                {
                    foreach (var x in ListaStatiCivili)
                    {
                        if (x.descrizione == datiUtenteSelezionato.statoCivile)
                        {
                            datiUtenteSelezionato.codStatoCivile = x.id;
                            break;
                        }
                    }
                }
                NotifyPropertyChanged("StatoCivile");
            }
        }
        public string ErrorStatoCivileMessage
        {
            get
            {
                return datiUtenteSelezionato.errorStatoCivileMessage;
            }
            set
            {
                datiUtenteSelezionato.errorStatoCivileMessage = value;
                NotifyPropertyChanged("ErrorStatoCivileMessage");
            }
        }
        public bool IsVisibleStatoCivile
        {
            get
            {
                return datiUtenteSelezionato.errorStatoCivile;
            }
            set
            {
                datiUtenteSelezionato.errorStatoCivile = value;
                NotifyPropertyChanged("IsVisibleStatoCivile");
            }
        }
        public string NumeroCellulare
        {
            get => datiUtenteSelezionato.numeroCellulare;
            set
            {
                datiUtenteSelezionato.numeroCellulare = value;
                NotifyPropertyChanged("NumeroCellulare");
            }
        }
        public string ErrorNumeroCellulareMessage
        {
            get
            {
                return datiUtenteSelezionato.errorNumeroCellulareMessage;
            }
            set
            {
                datiUtenteSelezionato.errorNumeroCellulareMessage = value;
                NotifyPropertyChanged("ErrorNumeroCellulareMessage");
            }
        }
        public bool IsVisibleNumeroCellulare
        {
            get
            {
                return datiUtenteSelezionato.errorNumeroCellulare;
            }
            set
            {
                datiUtenteSelezionato.errorNumeroCellulare = value;
                NotifyPropertyChanged("IsVisibleNumeroCellulare");
            }
        }
        public string NumeroFisso
        {
            get => datiUtenteSelezionato.numeroFisso;
            set
            {
                datiUtenteSelezionato.numeroFisso = value;
                NotifyPropertyChanged("NumeroFisso");
            }
        }
        public string ErrorNumeroFissoMessage
        {
            get
            {
                return datiUtenteSelezionato.errorNumeroFissoMessage;
            }
            set
            {
                datiUtenteSelezionato.errorNumeroFissoMessage = value;
                NotifyPropertyChanged("ErrorNumeroFissoMessage");
            }
        }
        public bool IsVisibleNumeroFisso
        {
            get
            {
                return datiUtenteSelezionato.errorNumeroFisso;
            }
            set
            {
                datiUtenteSelezionato.errorNumeroFisso = value;
                NotifyPropertyChanged("IsVisibleNumeroFisso");
            }
        }
        public string Email
        {
            get => datiUtenteSelezionato.email;
            set
            {
                datiUtenteSelezionato.email = value;
                NotifyPropertyChanged("Email");
            }
        }
        public string ErrorEmailMessage
        {
            get
            {
                return datiUtenteSelezionato.errorEmailMessage;
            }
            set
            {
                datiUtenteSelezionato.errorEmailMessage = value;
                NotifyPropertyChanged("ErrorEmailMessage");

            }
        }
        public bool IsVisibleErrorEmail
        {
            get
            {
                return datiUtenteSelezionato.errorEmail;
            }
            set
            {
                datiUtenteSelezionato.errorEmail = value;
                NotifyPropertyChanged("IsVisibleErrorEmail");
            }
        }

        /// <summary>
        /// Raised while a comuni fetch or a save is running; configuraListaComuni and
        /// ModificaContattoMethod both set and clear this one flag.
        /// </summary>
        public bool IsInputPage
        {
            get
            {
                return _isInputPage;
            }
            set
            {
                _isInputPage = value;
                NotifyPropertyChanged("IsInputPage");
            }
        }
        public string MessaggioSuccessoRegistrazione
        {
            get
            {
                return datiUtenteSelezionato.messaggioSuccessoRegistrazione;
            }
            set
            {
                datiUtenteSelezionato.messaggioSuccessoRegistrazione = value;
                NotifyPropertyChanged("MessaggioSuccessoRegistrazione");
            }
        }
        #endregion
        #region -- Private Method --
        /// <summary>
        /// Returns to the root page without sending anything; edits already typed stay in the
        /// shared record object.
        /// </summary>
        async void RitornaAllaRubrica()
        {
            await Application.Current.MainPage.Navigation.PopToRootAsync().ConfigureAwait(false);
        }
        /// <summary>
        /// Reassigns each record value to itself through its property so the setter side effects
        /// and change notifications fire. Province comes before comune so the province code is
        /// resolved first, and cittadinanza is made non-null before its property getter can run.
        /// </summary>
        async void RiempiCampi()
        {
            try
            {
                IsVisibleEdit = true;
                if (string.IsNullOrEmpty(datiUtenteSelezionato.cittadinanza))
                {
                    datiUtenteSelezionato.cittadinanza = "";
                }
                ProvinciaResidenza = datiUtenteSelezionato.provinciaResidenza;
                ComuneResidenza = datiUtenteSelezionato.comuneResidenza;
                StatoCivile = datiUtenteSelezionato.statoCivile;
                Email = datiUtenteSelezionato.email;
                IndirizzoResidenza = datiUtenteSelezionato.indirizzoResidenza;
                NumeroCellulare = datiUtenteSelezionato.numeroCellulare;
                NumeroFisso = datiUtenteSelezionato.numeroFisso;
                Cittadinanza = datiUtenteSelezionato.cittadinanza;

            }
            catch (Exception ex)
            {
                // Reports any exception thrown by the setters above, such as a null lookup list;
                // properties after the failing one are not reassigned.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Riempi campi method", true).ConfigureAwait(true);
            }
        }
        /// <summary>
        /// Finds the province by exact name, stores its ISTAT code on the record, and fetches that
        /// province's comuni. IsInputPage is raised only when a province matches, and finally
        /// clears it after the network wait or an error.
        /// </summary>
        async void configuraListaComuni()
        {
            try
            {
                string codiceProvinciaSigla = "";

                bool isComune = false;

                // Reset first so that an unmatched province or a failed fetch leaves an empty list
                // rather than the previous province's comuni.
                ListaComuni = new List<ResponseComuni>();
                foreach (var x in ListaProvince)
                {
                    if (x.provincia == datiUtenteSelezionato.provinciaResidenza)
                    {
                        IsInputPage = true;
                        codiceProvinciaSigla = x.codIstat;
                        datiUtenteSelezionato.codIstatProvinciaResidenza = x.codIstat;
                        isComune = true;
                        break;
                    }
                }
                if (isComune)
                {
                    Response<List<ResponseComuni>> Response = await Connessioni.ListaComuni(codiceProvinciaSigla).ConfigureAwait(true);
                    // A reply carrying an error is not reported here; ListaComuni then stays the
                    // empty list set above.
                    if (string.IsNullOrWhiteSpace(Response.errore))
                    {
                        ListaComuni = Response.data;
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Configura Lista comuni", true).ConfigureAwait(true);
            }
            finally
            {
                IsInputPage = false;
            }
        }
        /// <summary>
        /// Exact, case-sensitive name match against ListaComuni; the first hit supplies the CAP,
        /// the comune ISTAT code and the province abbreviation, and no hit leaves those record
        /// fields untouched.
        /// </summary>
        async void configuraComuneSelezionato()
        {
            try
            {
                foreach (var x in ListaComuni)
                {
                    if (x.nome == datiUtenteSelezionato.comuneResidenza)
                    {
                        datiUtenteSelezionato.capResidenza = x.cap;
                        datiUtenteSelezionato.codIstatComuneResidenza = x.codice;
                        datiUtenteSelezionato.provinciaResidenzaSigla = x.provinciaSigla;
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Configura comune selezionato", true).ConfigureAwait(true);
            }
        }
        async void configuraNazioneSelezionata()
        {
            try
            {
                // Compares upper-cased forms, so a value typed in lower case still matches its
                // list entry. The canonical spelling is then written to the record field, not the
                // property, so the Cittadinanza setter is not re-entered.
                foreach (var x in ListaNazioni)
                {
                    if (x.descrizione.ToUpper() == datiUtenteSelezionato.cittadinanza.ToUpper())
                    {
                        datiUtenteSelezionato.istatCittadinanza = x.istat;
                        datiUtenteSelezionato.cittadinanza = x.descrizione;
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "configuraComuneSelezionato", true).ConfigureAwait(true);
            }
        }
        /// <summary>
        /// Copies the server's validation result onto the page through the public properties so
        /// each raises a change notification. For province, comune, address and civil state only
        /// the error flags and messages come back. Phone numbers and email are also overwritten
        /// with the server's values. controlloStep3 goes straight to the record because
        /// ModificaContattoMethod reads it right after.
        /// </summary>
        void riempiCampiPostConnessione(DatiUtenza response)
        {
            ErrorCittadinanzaMessage = response.errorNazioneCittadinanzaMessage;
            IsVisibleCittadinanza = response.errorNazioneCittadinanza;
            ErrorProvinciaResidenzaMessage = response.errorProvinciaResidenzaMessage;
            IsVisibleProvinciaResidenza = response.errorProvinciaResidenza;
            ErrorComuneResidenzaMessage = response.errorComuneResidenzaMessage;
            IsVisibleComuneResidenza = response.errorComuneResidenza;
            ErrorIndirizzoResidenzaMessage = response.errorIndirizzoResidenzaMessage;
            IsVisibleIndirizzoResidenza = response.errorIndirizzoResidenza;
            ErrorStatoCivileMessage = response.errorStatoCivileMessage;
            IsVisibleStatoCivile = response.errorStatoCivile;
            NumeroCellulare = response.numeroCellulare;
            ErrorNumeroCellulareMessage = response.errorNumeroCellulareMessage;
            IsVisibleNumeroCellulare = response.errorNumeroCellulare;
            NumeroFisso = response.numeroFisso;
            ErrorNumeroFissoMessage = response.errorNumeroFissoMessage;
            IsVisibleNumeroFisso = response.errorNumeroFisso;
            Email = response.email;
            ErrorEmailMessage = response.errorEmailMessage;
            IsVisibleErrorEmail = response.errorEmail;
            datiUtenteSelezionato.controlloStep3 = response.controlloStep3;
            MessaggioSuccessoRegistrazione = response.messaggioSuccessoRegistrazione;


        }
        /// <summary>
        /// At least one phone number must be non-blank before anything is sent; IsInputPage stays
        /// raised across the server call and is cleared after either the success path or the
        /// server-error path.
        /// </summary>
        async void ModificaContattoMethod()
        {
            IsInputPage = true;
            if (!string.IsNullOrWhiteSpace(NumeroCellulare) || !string.IsNullOrWhiteSpace(NumeroFisso))
            {
                datiUtenteSelezionato.indirizzoResidenza = IndirizzoResidenza;
                // The placeholder text is cleared on the record only, so the server receives an
                // empty string while the screen keeps showing the placeholder until
                // riempiCampiPostConnessione writes the reply's value.
                if (NumeroFisso == "Non dispon")
                {
                    datiUtenteSelezionato.numeroFisso = "";
                }
                if (NumeroCellulare == "Non dispon")
                {
                    datiUtenteSelezionato.numeroCellulare = "";
                }
                Response<DatiUtenza> responseModificaContatto = await Connessioni.ModificaContatto(datiUtenteSelezionato).ConfigureAwait(true);
                if (string.IsNullOrWhiteSpace(responseModificaContatto.errore))
                {
                    try
                    {
                        riempiCampiPostConnessione(responseModificaContatto.data);
                        // controlloStep3 comes from the server reply; when it is false the page
                        // stays open with the returned error flags and messages applied.
                        if (datiUtenteSelezionato.controlloStep3)
                        {
                            // Reloads the contact data held by DatiContatti before leaving the
                            // page.
                            await DatiContatti.RiceviUtenze().ConfigureAwait(true);

                            TestoMessaggioDiSuccesso = responseModificaContatto.data.messaggioSuccessoRegistrazione;
                            IsVisibleFineAggiungiContattoLayout = true;
                            // Keeps the success layout on screen for two seconds before
                            // navigating.
                            await Task.Delay(TimeSpan.FromSeconds(2));
                            // Removes the page directly beneath this one, then pops this one: from
                            // a stack of A, B and this page, the user lands on A. With fewer than
                            // two pages the index is negative, and the resulting exception goes to
                            // the catch below.
                            Application.Current.MainPage.Navigation.RemovePage(Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 2]);
                            await Application.Current.MainPage.Navigation.PopAsync().ConfigureAwait(true);
                        }

                    }
                    catch (Exception ErrorRiempiCampi)
                    {

                        await DisplayAlertStatic.DisplayAllertMessage(ErrorRiempiCampi.Message, true).ConfigureAwait(true);
                        // When this resource string equals "true", a second, detailed alert naming
                        // this method is shown as well.
                        if (AppResources.Sviluppo == "true")
                        {
                            await DisplayAlertStatic.DisplayAllertCatch(ErrorRiempiCampi.Message, "Modifica contatto method", true).ConfigureAwait(true);
                        }
                    }
                }
                else
                {
                    // A server-level failure shows its text and leaves every field flag and
                    // message unchanged.
                    await DisplayAlertStatic.DisplayAllertMessage(responseModificaContatto.errore, true).ConfigureAwait(true);
                }
                IsInputPage = false;
            }
            else
            {
                await DisplayAlertStatic.DisplayAllertMessage("Inserire almeno uno tra numero cellulare o fisso", true).ConfigureAwait(true);
                IsInputPage = false;

            }
        }
        #endregion
    }
}
