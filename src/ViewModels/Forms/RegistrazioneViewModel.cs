/*
 * A view model for a three-step sign-up form, with account data, personal data and contact data.
 * Almost every bound property reads and writes one shared DatiUtenza, which is sent to
 * Connessioni.Registrazione with the step number when the user moves forward. The server's reply
 * is copied back through the same property setters, so error texts and flags appear in the view,
 * and the step advances only when that step's control flag comes back true. Some setters start
 * lookups: a province loads its comuni, and a complete CodiceFiscale plus CodiceTS pair asks the
 * server to fill in personal data. The constructor loads every picker list before it returns.
 */
using AlleLin.Models;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.Views.Camera;
using Plugin.Permissions.Abstractions;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.ProgressBar;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Forms
{
    /// <summary>
    /// Exposes step layouts, step statuses and a value, error message and error flag triple for
    /// each form field, so the view can show each error next to its field.
    /// </summary>
    public class RegistrazioneViewModel : BaseViewModel
    {
        /// <summary>
        /// The confirmation password and e-mail are held only here, not in utente, so they are not
        /// part of the object passed to Registrazione; they are only compared locally after the
        /// step 1 reply.
        /// </summary>
        private string _repassword;
        private bool _errorRePassword;
        private string _remail;
        private bool _errorRemail;
        private bool _isInputPage;
        /// <summary>
        /// True only while a CodiceFiscale lookup has filled the personal fields with no code
        /// errors; clearing or shortening a code resets it.
        /// </summary>
        private bool _isVisibeAutoRiempimento;
        private StepStatus _stepStatus1;
        private StepStatus _stepStatus2;
        private StepStatus _stepStatus3;
        private bool _isVisibleInfoPersonaliLayout;
        private bool _isVisibleInfoInfoContattoLayout;
        private bool _isVisibleFineRegistrazioneLayout;
        private List<ResponseProvincie> _listaProvince;
        private List<ResponseComuni> _listaComuni;
        private List<ResponseStatoCivile> _listaStatiCivili;
        private List<ResponseStrutture> _listaStrutture;
        private List<ResponseNazione> _listaNazioni;


        /// <summary>
        /// The single record behind most properties below; the server calls receive it and the
        /// replies are written back into it, so it always holds the latest input plus the server's
        /// verdict.
        /// </summary>
        private DatiUtenza utente = new DatiUtenza();

        /// <summary>
        /// Default texts for the two local mismatch errors; ControlloDatiAccount only toggles the
        /// matching flags, so these texts stay as set here unless a binding changes them.
        /// </summary>
        private string _errorRePasswordMessage = "Le password inserite non corrispondono";
        private string _errorRemailMessage = "Le mail inserite non corrispondono";
        private string _urlTerminiServizio = "";

        /// <summary>
        /// Step 1 layout starts visible; the other three layout flags start false, so only the
        /// account page shows at first.
        /// </summary>
        private bool _isVisibleInfoAccountLayout = true;

        private string _cittadinanza = string.Empty;

        /// <summary>
        /// Sets step 1 as in progress, wires every command, then loads the terms link and four
        /// lookup lists. The loads run inside Task.Run and Wait() blocks the constructor until they
        /// have all finished, so the lists are set before the object is handed to the view. Each
        /// load is independent: if one reply has an error, an alert is shown and the next load
        /// still runs, leaving that list null.
        /// </summary>
        public RegistrazioneViewModel()
        {
            StatusStep1 = StepStatus.InProgress;
            StatusStep2 = StepStatus.NotStarted;
            StatusStep3 = StepStatus.NotStarted;

            CommandControlloDatiAccount = new Command(ControlloDatiAccount);
            CommandControlloDatiPersonali = new Command(ControlloDatiPersonali);
            CommandRitornaDatiAccount = new Command(RitornaDatiAccount);
            CommandRitornaDatiPersonali = new Command(RitornaDatiPersonali);
            CommandControlloDatiInfoPersonali = new Command(ControlloDatiInfoPersonali);
            CommandRitornaAllaLogin = new Command(RitornaAllaLogin);
            ApriFotocameraPrimoCodice = new Command(ScanCFMethod);
            // The four list requests run one after another in this order: provinces, civil states,
            // structures, citizenship nations.
            Task.Run(async () =>
            {
                // SecureStorage.GetAsync yields null when the key has no stored value, so
                // UrlTerminiServizio may be null here.
                string termini = await SecureStorage.GetAsync("TerminiServizio").ConfigureAwait(true);

                UrlTerminiServizio = termini;
                // Every Connessioni reply follows the same shape: a blank errore means success and
                // data holds the payload; otherwise errore is the text shown to the user.
                var response = await Connessioni.ListaProvince().ConfigureAwait(true);
                if (string.IsNullOrWhiteSpace(response.errore))
                {
                    ListaProvince = response.data;
                }
                else
                {
                    await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
                }

                var responseStatiCivili = await Connessioni.ListaStatiCivili().ConfigureAwait(true);
                if (string.IsNullOrWhiteSpace(responseStatiCivili.errore))
                {
                    ListaStatiCivili = responseStatiCivili.data;
                }
                else
                {
                    await DisplayAlertStatic.DisplayAllertMessage(responseStatiCivili.errore, true).ConfigureAwait(true);
                }
                var responseStrutture = await Connessioni.ListaStrutture().ConfigureAwait(true);
                if (string.IsNullOrWhiteSpace(responseStrutture.errore))
                {
                    ListaStrutture = responseStrutture.data;
                }
                else
                {
                    await DisplayAlertStatic.DisplayAllertMessage(responseStrutture.errore, true).ConfigureAwait(true);
                }
                var responseNazione = await Connessioni.ListaNazioniCittadinanza().ConfigureAwait(true);
                if (string.IsNullOrWhiteSpace(responseNazione.errore))
                {
                    ListaNazioni = responseNazione.data;
                }
                else
                {
                    await DisplayAlertStatic.DisplayAllertMessage(responseNazione.errore, true).ConfigureAwait(true);
                }

            }).Wait();
        }

        /// <summary>
        /// Bound by the view's buttons; each points to one of the private handlers below, set in
        /// the constructor.
        /// </summary>
        public Command CommandControlloDatiAccount { get; set; }
        public Command CommandRitornaDatiAccount { get; set; }
        public Command CommandControlloDatiPersonali { get; set; }
        public Command CommandRitornaDatiPersonali { get; set; }
        public Command CommandControlloDatiInfoPersonali { get; set; }
        public Command CommandRitornaAllaLogin { get; set; }

        /// <summary>
        /// Opens the scanning page through ScanCFMethod after a camera permission check.
        /// </summary>
        public Command ApriFotocameraPrimoCodice { get; set; }

        /// <summary>
        /// Picker sources; each setter raises PropertyChanged so a picker rebuilds its items when a
        /// list is replaced, which configuraListaComuni relies on when it swaps ListaComuni.
        /// </summary>
        public List<ResponseProvincie> ListaProvince
        {
            get => _listaProvince;
            set
            {
                _listaProvince = value;
                NotifyPropertyChanged(nameof(ListaProvince));
            }
        }
        public List<ResponseComuni> ListaComuni
        {
            get => _listaComuni;
            set
            {
                _listaComuni = value;
                NotifyPropertyChanged(nameof(ListaComuni));
            }
        }
        public List<ResponseStatoCivile> ListaStatiCivili
        {
            get => _listaStatiCivili;
            set
            {
                _listaStatiCivili = value;
                NotifyPropertyChanged(nameof(ListaStatiCivili));
            }
        }
        public List<ResponseStrutture> ListaStrutture
        {
            get => _listaStrutture;
            set
            {
                _listaStrutture = value;
                NotifyPropertyChanged(nameof(ListaStrutture));
            }
        }
        public List<ResponseNazione> ListaNazioni
        {
            get => _listaNazioni;
            set
            {
                _listaNazioni = value;
                NotifyPropertyChanged(nameof(ListaNazioni));
            }
        }
        /// <summary>
        /// Stores the chosen nation text, then, when it is not blank, configuraNazioneSelezionata
        /// finds the matching ListaNazioni entry and sets the ISTAT code. Notification fires after
        /// that lookup, so the view reads the spelling the lookup may have written back.
        /// </summary>
        public string Cittadinanza
        {
            get => utente.cittadinanza;
            set
            {
                utente.cittadinanza = value;
                if (!string.IsNullOrWhiteSpace(utente.cittadinanza))
                {
                    configuraNazioneSelezionata();
                }

                NotifyPropertyChanged(nameof(Cittadinanza));
            }
        }
        public string ErrorCittadinanzaMessage
        {
            get => utente.errorNazioneCittadinanzaMessage;
            set
            {
                utente.errorNazioneCittadinanzaMessage = value;
                NotifyPropertyChanged(nameof(ErrorCittadinanzaMessage));
            }
        }
        /// <summary>
        /// Despite the name, this mirrors the server's error flag for citizenship, so true means
        /// the error label is shown.
        /// </summary>
        public bool IsVisibleCittadinanza
        {
            get => utente.errorNazioneCittadinanza;
            set
            {
                utente.errorNazioneCittadinanza = value;
                NotifyPropertyChanged(nameof(IsVisibleCittadinanza));
            }
        }
        /// <summary>
        /// The four layout flags act as a page switch: each forward or back handler sets one false
        /// and the next true, so only one step layout is visible at a time.
        /// </summary>
        public bool IsVisibleInfoAccountLayout
        {
            get => _isVisibleInfoAccountLayout;
            set
            {
                _isVisibleInfoAccountLayout = value;
                NotifyPropertyChanged(nameof(IsVisibleInfoAccountLayout));
            }
        }
        public bool IsVisibleInfoPersonaliLayout
        {
            get => _isVisibleInfoPersonaliLayout;
            set
            {
                _isVisibleInfoPersonaliLayout = value;
                NotifyPropertyChanged(nameof(IsVisibleInfoPersonaliLayout));
            }
        }
        public bool IsVisibleInfoContattoLayout
        {
            get => _isVisibleInfoInfoContattoLayout;
            set
            {
                _isVisibleInfoInfoContattoLayout = value;
                NotifyPropertyChanged(nameof(IsVisibleInfoContattoLayout));
            }
        }
        public bool IsVisibleFineRegistrazioneLayout
        {
            get => _isVisibleFineRegistrazioneLayout;
            set
            {
                _isVisibleFineRegistrazioneLayout = value;
                NotifyPropertyChanged(nameof(IsVisibleFineRegistrazioneLayout));
            }
        }
        /// <summary>
        /// StepStatus values for the Syncfusion step progress bar; the handlers move them between
        /// NotStarted, InProgress and Completed in step with the layouts.
        /// </summary>
        public StepStatus StatusStep1
        {
            get => _stepStatus1;
            set
            {
                _stepStatus1 = value;
                NotifyPropertyChanged(nameof(StatusStep1));
            }
        }
        public StepStatus StatusStep2
        {
            get => _stepStatus2;
            set
            {
                _stepStatus2 = value;
                NotifyPropertyChanged(nameof(StatusStep2));
            }
        }
        public StepStatus StatusStep3
        {
            get => _stepStatus3;
            set
            {
                _stepStatus3 = value;
                NotifyPropertyChanged(nameof(StatusStep3));
            }
        }
        /// <summary>
        /// From here on, value properties proxy fields of utente so the next Registrazione call
        /// sends whatever the user typed, and the error properties expose the server's per-field
        /// verdict.
        /// </summary>
        public string Username
        {
            get => utente.username;
            set
            {
                utente.username = value;

                NotifyPropertyChanged(nameof(Username));
            }
        }
        public string ErrorUsernameMessage
        {
            get => utente.errorUsernameMessage;
            set
            {
                utente.errorUsernameMessage = value;
                NotifyPropertyChanged(nameof(ErrorUsernameMessage));
            }
        }
        public bool IsVisibleErrorUsername
        {
            get => utente.errorUsername;
            set
            {
                utente.errorUsername = value;
                NotifyPropertyChanged(nameof(IsVisibleErrorUsername));
            }
        }
        public string Password
        {
            get => utente.password;
            set
            {
                utente.password = value;
                NotifyPropertyChanged(nameof(Password));
            }
        }
        public string ErrorPasswordMessage
        {
            get => utente.errorPasswordMessage;
            set
            {
                utente.errorPasswordMessage = value;
                NotifyPropertyChanged(nameof(ErrorPasswordMessage));
            }
        }
        public bool IsVisibleErrorPassword
        {
            get => utente.errorPassword;
            set
            {
                utente.errorPassword = value;
                NotifyPropertyChanged(nameof(IsVisibleErrorPassword));
            }
        }
        /// <summary>
        /// Compared with Password after the step 1 reply; a mismatch forces controlloStep1 false.
        /// </summary>
        public string RePassword
        {
            get => _repassword;
            set
            {
                _repassword = value;
                NotifyPropertyChanged(nameof(RePassword));
            }
        }
        public string ErrorRePasswordMessage
        {
            get => _errorRePasswordMessage;
            set
            {
                _errorRePasswordMessage = value;
                NotifyPropertyChanged(nameof(ErrorRePasswordMessage));
            }
        }
        public bool IsVisibleErrorRePassword
        {
            get => _errorRePassword;
            set
            {
                _errorRePassword = value;
                NotifyPropertyChanged(nameof(IsVisibleErrorRePassword));
            }
        }
        public string Email
        {
            get => utente.email;
            set
            {
                utente.email = value;
                NotifyPropertyChanged(nameof(Email));
            }
        }
        public string ErrorEmailMessage
        {
            get => utente.errorEmailMessage;
            set
            {
                utente.errorEmailMessage = value;
                NotifyPropertyChanged(nameof(ErrorEmailMessage));
            }
        }
        public bool IsVisibleErrorEmail
        {
            get => utente.errorEmail;
            set
            {
                utente.errorEmail = value;
                NotifyPropertyChanged(nameof(IsVisibleErrorEmail));
            }
        }
        /// <summary>
        /// Compared with Email after the step 1 reply, in the same way as RePassword.
        /// </summary>
        public string Remail
        {
            get => _remail;
            set
            {
                _remail = value;
                NotifyPropertyChanged(nameof(Remail));
            }
        }
        public string ErrorRemailMessage
        {
            get => _errorRemailMessage;
            set
            {
                _errorRemailMessage = value;
                NotifyPropertyChanged(nameof(ErrorRemailMessage));
            }
        }
        public bool IsVisibleErrorRemail
        {
            get => _errorRemail;
            set
            {
                _errorRemail = value;
                NotifyPropertyChanged(nameof(IsVisibleErrorRemail));
            }
        }
        /// <summary>
        /// A 16-character value calls ConvertiCodiceFiscale, which also needs a 5-character
        /// CodiceTS before it does anything. Any other length, or blank, hides the autofill notice.
        /// Example: typing the 16th character with CodiceTS already at 5 characters starts the
        /// server lookup; deleting one character hides the notice again.
        /// </summary>
        public string CodiceFiscale
        {
            get => utente.codiceFiscale;
            set
            {
                utente.codiceFiscale = value;
                if (!string.IsNullOrWhiteSpace(utente.codiceFiscale) && utente.codiceFiscale.Length == 16)
                {
                    ConvertiCodiceFiscale();
                }
                else
                {
                    IsVisibeAutoRiempimento = false;
                }
                NotifyPropertyChanged(nameof(CodiceFiscale));
            }
        }
        public string ErrorCodiceFiscaleMessage
        {
            get => utente.errorCodiceFiscaleMessage;
            set
            {
                utente.errorCodiceFiscaleMessage = value;
                NotifyPropertyChanged(nameof(ErrorCodiceFiscaleMessage));
            }
        }
        public bool IsVisibleCodiceFiscale
        {
            get => utente.errorCodiceFiscale;
            set
            {
                utente.errorCodiceFiscale = value;
                NotifyPropertyChanged(nameof(IsVisibleCodiceFiscale));
            }
        }
        /// <summary>
        /// Mirror of the CodiceFiscale setter with a 5-character trigger, so whichever of the two
        /// codes is completed last starts the lookup.
        /// </summary>
        public string CodiceTS
        {
            get => utente.codiceTS;
            set
            {
                utente.codiceTS = value;
                if (!string.IsNullOrWhiteSpace(utente.codiceTS) && utente.codiceTS.Length == 5)
                {
                    ConvertiCodiceFiscale();
                }
                else
                {
                    IsVisibeAutoRiempimento = false;
                }
                NotifyPropertyChanged(nameof(CodiceTS));
            }
        }
        public string ErrorCodiceTSMessage
        {
            get => utente.errorCodiceTSMessage;
            set
            {
                utente.errorCodiceTSMessage = value;
                NotifyPropertyChanged(nameof(ErrorCodiceTSMessage));
            }
        }
        public bool IsVisibleCodiceTS
        {
            get => utente.errorCodiceTS;
            set
            {
                utente.errorCodiceTS = value;
                NotifyPropertyChanged(nameof(IsVisibleCodiceTS));
            }
        }
        /// <summary>
        /// Keeps only the first 10 characters of a non-blank value, so a longer value such as a
        /// date with a time part is cut to its first 10 characters. A blank value hides the
        /// autofill notice; this runs during step 2 replies too, which is why the notice is set
        /// only after those replies are copied.
        /// </summary>
        public string ScadenzaTS
        {
            get => utente.scadenzaTS;
            set
            {
                utente.scadenzaTS = value;
                if (!string.IsNullOrWhiteSpace(utente.scadenzaTS))
                    utente.scadenzaTS = utente.scadenzaTS.Substring(0, 10);
                else
                    IsVisibeAutoRiempimento = false;
                NotifyPropertyChanged(nameof(ScadenzaTS));
            }
        }
        public string ErrorScadenzaTSMessage
        {
            get => utente.errorScadenzaTSMessage;
            set
            {
                utente.errorScadenzaTSMessage = value;
                NotifyPropertyChanged(nameof(ErrorScadenzaTSMessage));
            }
        }
        public bool IsVisibleScadenzaTS
        {
            get => utente.errorScadenzaTS;
            set
            {
                utente.errorScadenzaTS = value;
                NotifyPropertyChanged(nameof(IsVisibleScadenzaTS));
            }
        }
        /// <summary>
        /// Set true only in ConvertiCodiceFiscale after a reply with no code errors; set false by
        /// the code setters when a code is incomplete and by ScadenzaTS when it is blank.
        /// </summary>
        public bool IsVisibeAutoRiempimento
        {
            get => _isVisibeAutoRiempimento;
            set
            {
                _isVisibeAutoRiempimento = value;
                NotifyPropertyChanged(nameof(IsVisibeAutoRiempimento));
            }
        }
        public string Nome
        {
            get => utente.nome;
            set
            {
                utente.nome = value;
                NotifyPropertyChanged(nameof(Nome));
            }
        }
        public string ErrorNomeMessage
        {
            get => utente.errorNomeMessage;
            set
            {
                utente.errorNomeMessage = value;
                NotifyPropertyChanged(nameof(ErrorNomeMessage));
            }
        }
        public bool IsVisibleNome
        {
            get => utente.errorNome;
            set
            {
                utente.errorNome = value;
                NotifyPropertyChanged(nameof(IsVisibleNome));
            }
        }
        public string Cognome
        {
            get => utente.cognome;
            set
            {
                utente.cognome = value;
                NotifyPropertyChanged(nameof(Cognome));
            }
        }
        public string ErrorCognomeMessage
        {
            get => utente.errorCognomeMessage;
            set
            {
                utente.errorCognomeMessage = value;
                NotifyPropertyChanged(nameof(ErrorCognomeMessage));
            }
        }
        public bool IsVisibleCognome
        {
            get => utente.errorCognome;
            set
            {
                utente.errorCognome = value;
                NotifyPropertyChanged(nameof(IsVisibleCognome));
            }
        }
        /// <summary>
        /// Same 10-character cut as ScadenzaTS, but a blank value here leaves the autofill notice
        /// as it is.
        /// </summary>
        public string DataNascita
        {
            get => utente.dataNascita;
            set
            {
                utente.dataNascita = value;
                if (!string.IsNullOrWhiteSpace(utente.dataNascita))
                    utente.dataNascita = utente.dataNascita.Substring(0, 10);
                NotifyPropertyChanged(nameof(DataNascita));
            }
        }
        public string ErrorDataNascitaMessage
        {
            get => utente.errorDataNascitaMessage;
            set
            {
                utente.errorDataNascitaMessage = value;
                NotifyPropertyChanged(nameof(ErrorDataNascitaMessage));
            }
        }
        public bool IsVisibleDataNascita
        {
            get => utente.errorDataNascita;
            set
            {
                utente.errorDataNascita = value;
                NotifyPropertyChanged(nameof(IsVisibleDataNascita));
            }
        }
        public string Sesso
        {
            get => utente.sesso;
            set
            {
                utente.sesso = value;
                NotifyPropertyChanged(nameof(Sesso));
            }
        }
        public string ErrorSessoMessage
        {
            get => utente.errorSessoMessage;
            set
            {
                utente.errorSessoMessage = value;
                NotifyPropertyChanged(nameof(ErrorSessoMessage));
            }
        }
        public bool IsVisibleSesso
        {
            get => utente.errorSesso;
            set
            {
                utente.errorSesso = value;
                NotifyPropertyChanged(nameof(IsVisibleSesso));
            }
        }
        public string LuogoDiNascita
        {
            get => utente.luogoDiNascita;
            set
            {
                utente.luogoDiNascita = value;
                NotifyPropertyChanged(nameof(LuogoDiNascita));
            }
        }
        public string ErrorLuogoDiNascitaMessage
        {
            get => utente.errorLuogoDiNascitaMessage;
            set
            {
                utente.errorLuogoDiNascitaMessage = value;
                NotifyPropertyChanged(nameof(ErrorLuogoDiNascitaMessage));
            }
        }
        public bool IsVisibleLuogoDiNascita
        {
            get => utente.errorLuogoDiNascita;
            set
            {
                utente.errorLuogoDiNascita = value;
                NotifyPropertyChanged(nameof(IsVisibleLuogoDiNascita));
            }
        }
        /// <summary>
        /// A non-blank province starts configuraListaComuni, which empties ListaComuni and clears
        /// ComuneResidenza before fetching the comuni of that province, so a previously chosen
        /// comune never survives a province change.
        /// </summary>
        public string ProvinciaResidenza
        {
            get => utente.provinciaResidenza;
            set
            {
                utente.provinciaResidenza = value;

                if (!string.IsNullOrWhiteSpace(utente.provinciaResidenza))
                {
                    configuraListaComuni();
                }

                NotifyPropertyChanged(nameof(ProvinciaResidenza));
            }
        }
        public string ErrorProvinciaResidenzaMessage
        {
            get => utente.errorProvinciaResidenzaMessage;
            set
            {
                utente.errorProvinciaResidenzaMessage = value;
                NotifyPropertyChanged(nameof(ErrorProvinciaResidenzaMessage));
            }
        }
        public bool IsVisibleProvinciaResidenza
        {
            get => utente.errorProvinciaResidenza;
            set
            {
                utente.errorProvinciaResidenza = value;
                NotifyPropertyChanged(nameof(IsVisibleProvinciaResidenza));
            }
        }
        /// <summary>
        /// A non-blank comune runs configuraComuneSelezionato to copy its CAP, ISTAT code and
        /// province sigla into utente; setting null, as configuraListaComuni does, skips the
        /// lookup.
        /// </summary>
        public string ComuneResidenza
        {
            get => utente.comuneResidenza;
            set
            {
                utente.comuneResidenza = value;

                if (!string.IsNullOrWhiteSpace(utente.comuneResidenza))
                {
                    configuraComuneSelezionato();
                }

                NotifyPropertyChanged(nameof(ComuneResidenza));
            }
        }
        public string ErrorComuneResidenzaMessage
        {
            get => utente.errorComuneResidenzaMessage;
            set
            {
                utente.errorComuneResidenzaMessage = value;
                NotifyPropertyChanged(nameof(ErrorComuneResidenzaMessage));
            }
        }
        public bool IsVisibleComuneResidenza
        {
            get => utente.errorComuneResidenza;
            set
            {
                utente.errorComuneResidenza = value;
                NotifyPropertyChanged(nameof(IsVisibleComuneResidenza));
            }
        }
        public string IndirizzoResidenza
        {
            get => utente.indirizzoResidenza;
            set
            {
                utente.indirizzoResidenza = value;
                NotifyPropertyChanged(nameof(IndirizzoResidenza));
            }
        }
        public string ErrorIndirizzoResidenzaMessage
        {
            get => utente.errorIndirizzoResidenzaMessage;
            set
            {
                utente.errorIndirizzoResidenzaMessage = value;
                NotifyPropertyChanged(nameof(ErrorIndirizzoResidenzaMessage));
            }
        }
        public bool IsVisibleIndirizzoResidenza
        {
            get => utente.errorIndirizzoResidenza;
            set
            {
                utente.errorIndirizzoResidenza = value;
                NotifyPropertyChanged(nameof(IsVisibleIndirizzoResidenza));
            }
        }
        /// <summary>
        /// Finds the id for the chosen text with an exact, case-sensitive match in ListaStatiCivili
        /// and stops at the first hit. With no match, codStatoCivile keeps whatever it held before.
        /// </summary>
        public string StatoCivile
        {
            get => utente.statoCivile;
            set
            {
                utente.statoCivile = value;
                if (!string.IsNullOrWhiteSpace(utente.statoCivile))
                {
                    foreach (var item in ListaStatiCivili)
                    {
                        if (item.descrizione == utente.statoCivile)
                        {
                            utente.codStatoCivile = item.id;
                            break;
                        }
                    }
                }
                NotifyPropertyChanged(nameof(StatoCivile));
            }
        }
        public string ErrorStatoCivileMessage
        {
            get => utente.errorStatoCivileMessage;
            set
            {
                utente.errorStatoCivileMessage = value;
                NotifyPropertyChanged(nameof(ErrorStatoCivileMessage));
            }
        }
        public bool IsVisibleStatoCivile
        {
            get => utente.errorStatoCivile;
            set
            {
                utente.errorStatoCivile = value;
                NotifyPropertyChanged(nameof(IsVisibleStatoCivile));
            }
        }
        public string NumeroCellulare
        {
            get => utente.numeroCellulare;
            set
            {
                utente.numeroCellulare = value;
                NotifyPropertyChanged(nameof(NumeroCellulare));
            }
        }
        public string ErrorNumeroCellulareMessage
        {
            get => utente.errorNumeroCellulareMessage;
            set
            {
                utente.errorNumeroCellulareMessage = value;
                NotifyPropertyChanged(nameof(ErrorNumeroCellulareMessage));
            }
        }
        public bool IsVisibleNumeroCellulare
        {
            get => utente.errorNumeroCellulare;
            set
            {
                utente.errorNumeroCellulare = value;
                NotifyPropertyChanged(nameof(IsVisibleNumeroCellulare));
            }
        }
        public string NumeroFisso
        {
            get => utente.numeroFisso;
            set
            {
                utente.numeroFisso = value;
                NotifyPropertyChanged(nameof(NumeroFisso));
            }
        }
        public string ErrorNumeroFissoMessage
        {
            get => utente.errorNumeroFissoMessage;
            set
            {
                utente.errorNumeroFissoMessage = value;
                NotifyPropertyChanged(nameof(ErrorNumeroFissoMessage));
            }
        }
        public bool IsVisibleNumeroFisso
        {
            get => utente.errorNumeroFisso;
            set
            {
                utente.errorNumeroFisso = value;
                NotifyPropertyChanged(nameof(IsVisibleNumeroFisso));
            }
        }
        /// <summary>
        /// Same lookup as StatoCivile but against ListaStrutture, storing the matching entry's
        /// codice in strutturaPreferita; with no match the old code stays.
        /// </summary>
        public string StrutturaPreferitaDescrizione
        {
            get => utente.strutturaPreferitaDescrizione;
            set
            {
                utente.strutturaPreferitaDescrizione = value;
                if (!string.IsNullOrWhiteSpace(utente.strutturaPreferitaDescrizione))
                {
                    foreach (var item in this.ListaStrutture)
                    {
                        if(item.descrizione == utente.strutturaPreferitaDescrizione)
                        {
                            utente.strutturaPreferita = item.codice;
                            break;
                        }
                    }
                }
                NotifyPropertyChanged(nameof(StrutturaPreferitaDescrizione));
            }
        }
        public string ErrorStrutturaPreferitaMessage
        {
            get => utente.errorStrutturaPreferitaMessage;
            set
            {
                utente.errorStrutturaPreferitaMessage = value;
                NotifyPropertyChanged(nameof(ErrorStrutturaPreferitaMessage));
            }
        }
        public bool IsVisibleStrutturaPreferita
        {
            get => utente.errorStrutturaPreferita;
            set
            {
                utente.errorStrutturaPreferita = value;
                NotifyPropertyChanged(nameof(IsVisibleStrutturaPreferita));
            }
        }
        /// <summary>
        /// The user's acceptance flag; it is sent with the step 3 call, and the reply's error flag
        /// for it is shown through IsVisibleTerminiDiServizio.
        /// </summary>
        public bool TerminiDiServizio
        {
            get => utente.terminiServizio;
            set
            {
                utente.terminiServizio = value;
                NotifyPropertyChanged(nameof(TerminiDiServizio));
            }
        }
        public string ErrorTerminiDiServizioMessage
        {
            get => utente.errorTerminiServizioMessage;
            set
            {
                utente.errorTerminiServizioMessage = value;
                NotifyPropertyChanged(nameof(ErrorTerminiDiServizioMessage));
            }
        }
        public bool IsVisibleTerminiDiServizio
        {
            get => utente.errorTerminiServizio;
            set
            {
                utente.errorTerminiServizio = value;
                NotifyPropertyChanged(nameof(IsVisibleTerminiDiServizio));
            }
        }

        /// <summary>
        /// Filled by the constructor from secure storage, so the view can link the terms text.
        /// </summary>
        public string UrlTerminiServizio
        {
            get => _urlTerminiServizio;
            set
            {
                _urlTerminiServizio = value;
                NotifyPropertyChanged(nameof(UrlTerminiServizio));
            }
        }

        /// <summary>
        /// Busy flag raised around each server call and cleared afterwards on both the success and
        /// the error path.
        /// </summary>
        public bool IsInputPage
        {
            get => _isInputPage;
            set
            {
                _isInputPage = value;
                NotifyPropertyChanged(nameof(IsInputPage));
            }
        }
        /// <summary>
        /// Text for the final page, copied from the step 3 reply.
        /// </summary>
        public string MessaggioSuccessoRegistrazione
        {
            get => utente.messaggioSuccessoRegistrazione;
            set
            {
                utente.messaggioSuccessoRegistrazione = value;
                NotifyPropertyChanged(nameof(MessaggioSuccessoRegistrazione));
            }
        }
        /// <summary>
        /// Asks for camera permission and, only when granted, pushes CustomScanPage with this view
        /// model, so the scan page can write back into these properties. A denied permission does
        /// nothing; any exception is shown as an alert.
        /// </summary>
        private async void ScanCFMethod()
        {
            try
            {
                var permission = await Controllo.Permesso(Permission.Camera).ConfigureAwait(true);
                if (permission == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    var page = new CustomScanPage(this);
                    await Application.Current.MainPage.Navigation.PushAsync(page).ConfigureAwait(true);

                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "codice fiscale open camera").ConfigureAwait(true);
            }
        }
        /// <summary>
        /// Step 1 forward. Clears the local mismatch flags first so an earlier mismatch does not
        /// linger, sends utente with step 1, and copies the reply back. Only when controlloStep1 is
        /// still true after the local checks does the view switch to step 2 and the statuses move
        /// on.
        /// </summary>
        private async void ControlloDatiAccount()
        {
            IsVisibleErrorRePassword = false;
            IsVisibleErrorRemail = false;
            IsInputPage = true;
            // On a reply error the layouts and statuses stay as they are and only the alert is
            // shown.
            var response = await AlleLin.Services.Connessioni.Registrazione(utente, 1).ConfigureAwait(true);
            if (string.IsNullOrWhiteSpace(response.errore))
            {
                riempiCampiPostConnessione(response.data, 1);
                if (utente.controlloStep1)
                {
                    IsVisibleInfoAccountLayout = false;
                    IsVisibleInfoPersonaliLayout = true;

                    StatusStep1 = StepStatus.Completed;
                    StatusStep2 = StepStatus.InProgress;
                }
            }
            else
            {
                await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
            }
            IsInputPage = false;

        }
        /// <summary>
        /// Back to step 1 without a server call; the typed values stay in utente and the other
        /// fields.
        /// </summary>
        private void RitornaDatiAccount()
        {
            IsVisibleInfoAccountLayout = true;
            IsVisibleInfoPersonaliLayout = false;

            StatusStep1 = StepStatus.InProgress;
            StatusStep2 = StepStatus.NotStarted;
        }
        /// <summary>
        /// Step 2 forward, same pattern as step 1; the copy of the reply runs in a try so an
        /// exception while applying it shows an alert instead of leaving the page half switched.
        /// </summary>
        private async void ControlloDatiPersonali()
        {
            IsInputPage = true;
            var response = await Connessioni.Registrazione(utente, 2).ConfigureAwait(true);

            if (string.IsNullOrWhiteSpace(response.errore))
            {
                try
                {
                    riempiCampiPostConnessione(response.data, 2);
                    if (utente.controlloStep2)
                    {
                        IsVisibleInfoPersonaliLayout = false;
                        IsVisibleInfoContattoLayout = true;

                        StatusStep2 = StepStatus.Completed;
                        StatusStep3 = StepStatus.InProgress;
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "ErrorRegistrazione").ConfigureAwait(true);
                }
            }
            else
            {
                await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
            }
            IsInputPage = false;
        }
        /// <summary>
        /// Back to step 2 without a server call; step 3 returns to NotStarted while its typed
        /// values are kept.
        /// </summary>
        private async void RitornaDatiPersonali()
        {
            IsVisibleInfoPersonaliLayout = true;
            IsVisibleInfoContattoLayout = false;

            StatusStep2 = StepStatus.InProgress;
            StatusStep3 = StepStatus.NotStarted;
        }
        /// <summary>
        /// Step 3 forward; on success the contact layout is swapped for the final page, which shows
        /// MessaggioSuccessoRegistrazione.
        /// </summary>
        private async void ControlloDatiInfoPersonali()
        {
            IsInputPage = true;
            var response = await AlleLin.Services.Connessioni.Registrazione(utente, 3).ConfigureAwait(true);
            if (string.IsNullOrWhiteSpace(response.errore))
            {

                riempiCampiPostConnessione(response.data, 3);

                if (utente.controlloStep3)
                {
                    StatusStep3 = StepStatus.Completed;

                    IsVisibleInfoContattoLayout = false;
                    IsVisibleFineRegistrazioneLayout = true;
                }
            }
            else
            {
                await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
            }
            IsInputPage = false;
        }
        /// <summary>
        /// Returns to the root page of the navigation stack.
        /// </summary>
        private async void RitornaAllaLogin()
        {
            await Application.Current.MainPage.Navigation.PopToRootAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Copies the parts of a reply that belong to one step back through the public setters, so
        /// every change raises PropertyChanged and any setter side effects still run. Only step
        /// numbers 1, 2 and 3 are handled; any other number changes nothing.
        /// </summary>
        private void riempiCampiPostConnessione(DatiUtenza response, int step)
        {
            switch (step)
            {
                // Account values are overwritten with the server's versions. The local checks come
                // after, so a mismatch wins over a positive server verdict. Example: Password
                // "abc" and RePassword "abd" set IsVisibleErrorRePassword and turn controlloStep1
                // false, so the page stays on step 1.
                case 1:
                    //acount
                    Username = response.username;
                    ErrorUsernameMessage = response.errorUsernameMessage;
                    IsVisibleErrorUsername = response.errorUsername;
                    Password = response.password;
                    ErrorPasswordMessage = response.errorPasswordMessage;
                    IsVisibleErrorPassword = response.errorPassword;
                    Email = response.email;
                    ErrorEmailMessage = response.errorEmailMessage;
                    IsVisibleErrorEmail = response.errorEmail;
                    utente.controlloStep1 = response.controlloStep1;


                    if (RePassword != Password)
                    {
                        IsVisibleErrorRePassword = true;
                    }
                    if (Remail != Email)
                    {
                        IsVisibleErrorRemail = true;
                    }
                    // Both mismatches are checked again here so either one alone blocks the step.
                    if (Remail != Email || Password != RePassword)
                        utente.controlloStep1 = false;

                    break;
                // CodiceFiscale and CodiceTS values are not written back here, only their errors,
                // so the setters that would start a new lookup are not triggered by the reply
                // itself.
                case 2:
                    //info personali
                    ErrorCodiceFiscaleMessage = response.errorCodiceFiscaleMessage;
                    IsVisibleCodiceFiscale = response.errorCodiceFiscale;
                    ErrorCodiceTSMessage = response.errorCodiceTSMessage;
                    IsVisibleCodiceTS = response.errorCodiceTS;
                    // Goes through the ScadenzaTS setter, which cuts it to 10 characters and, when
                    // blank, hides the autofill notice; callers that want the notice set it after
                    // this method returns.
                    ScadenzaTS = response.scadenzaTS;
                    ErrorScadenzaTSMessage = response.errorScadenzaTSMessage;
                    IsVisibleScadenzaTS = response.errorScadenzaTS;
                    Nome = response.nome;
                    ErrorNomeMessage = response.errorNomeMessage;
                    IsVisibleNome = response.errorNome;
                    Cognome = response.cognome;
                    ErrorCognomeMessage = response.errorCognomeMessage;
                    IsVisibleCognome = response.errorCognome;
                    DataNascita = response.dataNascita;
                    ErrorDataNascitaMessage = response.errorDataNascitaMessage;
                    IsVisibleDataNascita = response.errorDataNascita;
                    Sesso = response.sesso;
                    ErrorSessoMessage = response.errorSessoMessage;
                    IsVisibleSesso = response.errorSesso;
                    LuogoDiNascita = response.luogoDiNascita;
                    // Written straight into utente because no property exposes it; it travels with
                    // the record on later calls.
                    utente.istatLuogoDiNascita = response.istatLuogoDiNascita;
                    ErrorLuogoDiNascitaMessage = response.errorLuogoDiNascitaMessage;
                    IsVisibleLuogoDiNascita = response.errorLuogoDiNascita;

                    utente.controlloStep2 = response.controlloStep2;

                    break;
                // Only error data and the two phone numbers are copied back; citizenship, comune,
                // address, civil state and structure keep the user's picks, so no setter lookups
                // run again.
                case 3:

                    //info contatto

                    ErrorCittadinanzaMessage = response.errorNazioneCittadinanzaMessage;
                    IsVisibleCittadinanza = response.errorNazioneCittadinanza;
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

                    ErrorStrutturaPreferitaMessage = response.errorStrutturaPreferitaMessage;
                    IsVisibleStrutturaPreferita = response.errorStrutturaPreferita;
                    ErrorTerminiDiServizioMessage = response.errorTerminiServizioMessage;
                    IsVisibleTerminiDiServizio = response.errorTerminiServizio;

                    // ControlloDatiInfoPersonali reads this flag right after the method returns to
                    // decide whether to show the final page.
                    utente.controlloStep3 = response.controlloStep3;
                    MessaggioSuccessoRegistrazione = response.messaggioSuccessoRegistrazione;
                    break;
            }
        }

        /// <summary>
        /// Runs only when both codes have their full lengths, 16 and 5 characters, so the two
        /// setters can both call it and only the last completed code starts the request.
        /// </summary>
        private void ConvertiCodiceFiscale()
        {
            if (!string.IsNullOrWhiteSpace(utente.codiceFiscale) && utente.codiceFiscale.Length == 16 && !string.IsNullOrWhiteSpace(utente.codiceTS) && utente.codiceTS.Length == 5)
            {
                // The lookup is queued on the main thread and not awaited, so the setter that
                // triggered it returns at once. IsInputPage, the field values and any alerts are
                // set later, from inside the queued call.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Inside the queued call the busy flag wraps the whole request, including any
                    // question dialog, and is cleared at the end on every path that does not
                    // throw.
                    IsInputPage = true;
                    var responseRegistrazioe = await Connessioni.ConvertiCodiceFiscale(utente, true).ConfigureAwait(true);
                    if (string.IsNullOrWhiteSpace(responseRegistrazioe.errore))
                    {
                        try
                        {

                            // The Value read requires the reply to carry assistitoPresente; when
                            // it is true the user is asked first, and declining leaves all fields
                            // and the autofill notice unchanged.
                            if (responseRegistrazioe.data.assistitoPresente.Value)
                            {
                                var flag = await DisplayAlertStatic.DisplayAllertMessageQuestion(responseRegistrazioe.data.messaggioAssistitoPresente).ConfigureAwait(true);
                                if (flag)
                                {
                                    riempiCampiPostConnessione(responseRegistrazioe.data, 2);
                                    // Reads the error flags just written by
                                    // riempiCampiPostConnessione, so the notice shows only when
                                    // the server accepted both codes.
                                    if (!utente.errorCodiceFiscale && !utente.errorCodiceTS)
                                    {
                                        IsVisibeAutoRiempimento = true;
                                    }
                                }
                            }
                            else
                            {
                                riempiCampiPostConnessione(responseRegistrazioe.data, 2);
                                if (!utente.errorCodiceFiscale && !utente.errorCodiceTS)
                                {
                                    IsVisibeAutoRiempimento = true;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "ErrorRegistrazione").ConfigureAwait(true);
                            // Clearing CodiceTS goes through its setter, which hides the autofill
                            // notice and, as the value is no longer 5 characters, does not start
                            // another lookup.
                            CodiceTS = string.Empty;
                            await DisplayAlertStatic.DisplayAllertMessage("Errore generico, inserisci di nuovo il codice della tessera sanitaria").ConfigureAwait(true);
                        }
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(responseRegistrazioe.errore, true).ConfigureAwait(true);
                    }
                    IsInputPage = false;
                });
            }
        }
        /// <summary>
        /// Called from the ProvinciaResidenza setter without awaiting, so the setter continues once
        /// the first await is reached. It resets the comuni and the chosen comune, finds the
        /// province by case-insensitive name, stores its ISTAT code in utente and fetches that
        /// province's comuni. With no matching province, or an error in the reply, ListaComuni
        /// stays empty.
        /// </summary>
        private async void configuraListaComuni()
        {
            try
            {
                var codiceISTAT = "";
                var flag = false;
                // Replacing the list before the fetch empties the comune picker at once, so stale
                // comuni of the old province cannot be chosen while the request runs.
                ListaComuni = new List<ResponseComuni>();
                // Setting null skips configuraComuneSelezionato, so the old comune's CAP and codes
                // stay in utente until a new comune is picked.
                ComuneResidenza = null;
                foreach (var item in ListaProvince)
                {
                    if (item.provincia.ToUpper() == utente.provinciaResidenza.ToUpper())
                    {
                        // The busy flag is raised only once a match is found; the finally block
                        // clears it on every path.
                        IsInputPage = true;
                        codiceISTAT = item.codIstat;
                        utente.codIstatProvinciaResidenza = item.codIstat;
                        flag = true;
                        break;
                    }
                }

                if (flag)
                {
                    // Uses the province ISTAT code found above; flag guarantees codiceISTAT was
                    // set from a list entry.
                    var responseListaComuni = await Connessioni.ListaComuni(codiceISTAT).ConfigureAwait(true);
                    if (string.IsNullOrWhiteSpace(responseListaComuni.errore))
                    {
                        ListaComuni = responseListaComuni.data;
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "ConfiguraListaComuni").ConfigureAwait(true);
            }
            finally
            {
                IsInputPage = false;
            }
        }
        /// <summary>
        /// Looks up the chosen comune in ListaComuni by case-insensitive name and copies its CAP,
        /// code and province sigla into utente; the first match wins, and with no match the
        /// previous values stay. An exception during the loop is shown as an alert.
        /// </summary>
        private async void configuraComuneSelezionato()
        {
            try
            {
                foreach (var item in ListaComuni)
                {
                    if (item.nome.ToUpper() == utente.comuneResidenza.ToUpper())
                    {
                        utente.capResidenza = item.cap;
                        utente.codIstatComuneResidenza = item.codice;
                        utente.provinciaResidenzaSigla = item.provinciaSigla;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "configuraComuneSelezionato").ConfigureAwait(true);
            }
        }
        /// <summary>
        /// Looks up the chosen nation in ListaNazioni by case-insensitive name, stores its ISTAT
        /// code and replaces utente.cittadinanza with the entry's own spelling, so a name typed in
        /// a different case takes the list's form. It writes the field directly, not the
        /// Cittadinanza property, so this lookup does not start itself again.
        /// </summary>
        private async void configuraNazioneSelezionata()
        {
            try
            {
                foreach (var item in ListaNazioni)
                {
                    if (item.descrizione.ToUpper() == utente.cittadinanza.ToUpper())
                    {
                        utente.istatCittadinanza = item.istat;
                        utente.cittadinanza = item.descrizione;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "configuraComuneSelezionato").ConfigureAwait(true);
            }
        }
    }
}
