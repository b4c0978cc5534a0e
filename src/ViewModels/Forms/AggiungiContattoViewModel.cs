/*
 * Drives a two-step form for adding a contact, followed by a completion screen: step one holds the
 * codes and personal data, step two holds citizenship, residence and contact details. All input
 * lives in one DatiUtenza instance, and the bound properties read and write it directly. Some
 * setters start lookups: a province loads its comuni, a comune fills its postal and ISTAT codes, a
 * nation fills its ISTAT code, and a complete pair of codes asks the server to autofill step one.
 * Each step's command sends the whole instance to Connessioni.AggiungiContatto with the step
 * number. It copies the returned values and per-field error flags back through the properties, and
 * moves on only when the returned controlloStep flag is true. The constructor loads the picker
 * lists before returning.
 */
using Plugin.Permissions.Abstractions;
using Syncfusion.XForms.ProgressBar;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using AlleLin.Models;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.Models.Utenze;
using AlleLin.Models.StaticClass;
using AlleLin.Services;
using AlleLin.Views.Contacts;
using AlleLin.Views.Home;
using AlleLin.Views.Camera;
using System.Net.Http;

namespace AlleLin.ViewModels.Forms
{
    public class AggiungiContattoViewModel : BaseViewModel
    {
        #region step and layout indipanati
        /// <summary>
        /// These three flags pick which layout is on screen; the step methods set them in pairs so
        /// that exactly one of the step layouts is visible at a time.
        /// </summary>
        private bool _isVisibleInfoPersonaliLayout = true;
		private bool _isVisibleInfoContattoLayout=false;
		private bool _isVisibleFineAggiungiContattoLayout=false;
		/// <summary>
		/// StepStatus values from the Syncfusion progress bar namespace; the constructor and the
		/// step methods keep step 1 and step 2 in matching states.
		/// </summary>
		private StepStatus _stepStatus1;
		private StepStatus _stepStatus2;
		/// <summary>
		/// Single store for the form: values, error messages, error flags, looked-up codes and the
		/// controlloStep flags; it is also the object sent to the server at each step.
		/// </summary>
		private Models.Utenze.DatiUtenza utente = new DatiUtenza();
		#endregion

		#region complessivo
		private string _repassword;
		private bool _isVisibleEdit = false;
		private string _errorRePasswordMessage = "Le password inserite non corrispondono";
		private bool _errorRePassword = false;
		private string _remail;
		private string _errorRemailMessage = "Le mail inserite non corrispondono";
		private bool _errorRemail = false;
		private bool _isInputPage = false;
		private string _testoMessaggioDiSuccesso = "";
		private bool _isVisibeAutoRiempimento = false;
        #endregion

		#region Statiche per picker
		private List<ResponseProvincie> _listaProvince;
		private List<ResponseComuni> _listaComuni = null;
		private List<ResponseStatoCivile> _listaStatiCivili = null;
		private List<ResponseStrutture> _listaStrutture = null;
		private List<ResponseNazione> _listaNazioni = null;


		#endregion

		public Command CommandControlloDatiAccount { get; set; }
		public Command CommandRitornaDatiAccount { get; set; }
		public Command CommandControlloDatiPersonali { get; set; }
		public Command CommandRitornaDatiPersonali { get; set; }
		public Command CommandControlloDatiInfoPersonali { get; set; }
		public Command CommandRitornaAllaRubrica { get; set; }
		public Command ApriFotocameraPrimoCodice { get; set; }
		#region proprietà
		#region misc
		/// <summary>
		/// Runs configuraNazioneSelezionata before notifying. That method finishes its loop
		/// synchronously and writes the matched description straight into the field, so the
		/// notification already carries the list's spelling: typing "ITALIA" against a list entry
		/// "Italia" publishes "Italia".
		/// </summary>
		public string Cittadinanza
		{
			get
			{
				return utente.cittadinanza;
			}
			set
			{
				utente.cittadinanza = value;

				if (!string.IsNullOrWhiteSpace(utente.cittadinanza))
				{
					configuraNazioneSelezionata();
				}
				NotifyPropertyChanged("Cittadinanza");
			}
		}
		/// <summary>
		/// Error message for the citizenship field, stored in and read from utente and filled from
		/// the step 2 response.
		/// </summary>
		public string ErrorCittadinanzaMessage
		{
			get
			{
				return utente.errorNazioneCittadinanzaMessage;
			}
			set
			{
				utente.errorNazioneCittadinanzaMessage = value;
				NotifyPropertyChanged("ErrorCittadinanzaMessage");
			}
		}
		/// <summary>
		/// Despite the name, this mirrors the citizenship error flag in utente, the same flag that
		/// riempiCampiPostConnessione copies from the step 2 response; the other IsVisible field
		/// properties follow the same pattern.
		/// </summary>
		public bool IsVisibleCittadinanza
		{
			get
			{
				return utente.errorNazioneCittadinanza;
			}
			set
			{
				utente.errorNazioneCittadinanza = value;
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
			get
			{
				return _listaComuni;
			}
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

		public List<ResponseStrutture> ListaStrutture
		{
			get
			{
				return _listaStrutture;
			}
			set
			{
				_listaStrutture = value;
				NotifyPropertyChanged("ListaStrutture");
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
		#endregion

		#region step1InfoPersonali

		/// <summary>
		/// Setting a 16-character value tries the server autofill, which also needs a 5-character
		/// CodiceTS. Any other length clears the autofill indicator. Typing 15 characters hides it,
		/// and the 16th starts ConvertiCodiceFiscale.
		/// </summary>
		public string CodiceFiscale
		{
			get
			{
				return utente.codiceFiscale;
			}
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
				NotifyPropertyChanged("CodiceFiscale");
			}
		}

		public string ErrorCodiceFiscaleMessage
		{
			get
			{
				return utente.errorCodiceFiscaleMessage;
			}
			set
			{
				utente.errorCodiceFiscaleMessage = value;
				NotifyPropertyChanged("ErrorCodiceFiscaleMessage");
			}
		}

		public bool IsVisibleCodiceFiscale
		{
			get
			{
				return utente.errorCodiceFiscale;
			}
			set
			{
				utente.errorCodiceFiscale = value;
				NotifyPropertyChanged("IsVisibleCodiceFiscale");
			}
		}
		/// <summary>
		/// Mirrors the CodiceFiscale setter with length 5, so whichever of the two codes is
		/// completed last starts the autofill.
		/// </summary>
		public string CodiceTS
		{
			get
			{
				return utente.codiceTS;
			}
			set
			{
				utente.codiceTS = value;
				if(!string.IsNullOrWhiteSpace(utente.codiceTS) && utente.codiceTS.Length == 5)
                {
					ConvertiCodiceFiscale();
				}
				else
				{
					IsVisibeAutoRiempimento = false;
				}
				NotifyPropertyChanged("CodiceTS");
			}
		}

		public string ErrorCodiceTSMessage
		{
			get
			{
				return utente.errorCodiceTSMessage;
			}
			set
			{
				utente.errorCodiceTSMessage = value;
				NotifyPropertyChanged("ErrorCodiceTSMessage");
			}
		}

		public bool IsVisibleCodiceTS
		{
			get
			{
				return utente.errorCodiceTS;
			}
			set
			{
				utente.errorCodiceTS = value;
				NotifyPropertyChanged("IsVisibleCodiceTS");
			}
		}

		/// <summary>
		/// Keeps only the first ten characters of a non-blank value, so the value must be at least
		/// ten characters long; a blank value clears the autofill indicator.
		/// </summary>
		public string ScadenzaTS
		{
			get
			{
				return utente.scadenzaTS;
			}
			set
			{
				utente.scadenzaTS = value;
				if (!string.IsNullOrWhiteSpace(utente.scadenzaTS))
				{
					utente.scadenzaTS = utente.scadenzaTS.Substring(0, 10);
				}
				else
				{
					IsVisibeAutoRiempimento = false;
				}
				NotifyPropertyChanged("ScadenzaTS");
			}
		}

		public string ErrorScadenzaTSMessage
		{
			get
			{
				return utente.errorScadenzaTSMessage;
			}
			set
			{
				utente.errorScadenzaTSMessage = value;
				NotifyPropertyChanged("ErrorScadenzaTSMessage");
			}
		}

		public bool IsVisibleScadenzaTS
		{
			get
			{
				return utente.errorScadenzaTS;
			}
			set
			{
				utente.errorScadenzaTS = value;
				NotifyPropertyChanged("IsVisibleScadenzaTS");
			}
		}
		/// <summary>
		/// Shown only after a conversion response whose two code error flags are both false;
		/// cleared by any incomplete code or blank expiry.
		/// </summary>
		public bool IsVisibeAutoRiempimento
		{
			get
			{
				return _isVisibeAutoRiempimento;
			}
			set
			{
				_isVisibeAutoRiempimento = value;
				NotifyPropertyChanged("IsVisibeAutoRiempimento");
			}
		}
		public string Nome
		{
			get
			{
				return utente.nome;
			}
			set
			{
				utente.nome = value;
				NotifyPropertyChanged("Nome");
			}
		}

		public string ErrorNomeMessage
		{
			get
			{
				return utente.errorNomeMessage;
			}
			set
			{
				utente.errorNomeMessage = value;
				NotifyPropertyChanged("ErrorNomeMessage");
			}
		}

		public bool IsVisibleNome
		{
			get
			{
				return utente.errorNome;
			}
			set
			{
				utente.errorNome = value;
				NotifyPropertyChanged("IsVisibleNome");
			}
		}

		public string Cognome
		{
			get
			{
				return utente.cognome;
			}
			set
			{
				utente.cognome = value;
				NotifyPropertyChanged("Cognome");
			}
		}

		public string ErrorCognomeMessage
		{
			get
			{
				return utente.errorCognomeMessage;
			}
			set
			{
				utente.errorCognomeMessage = value;
				NotifyPropertyChanged("ErrorCognomeMessage");
			}
		}

		public bool IsVisibleCognome
		{
			get
			{
				return utente.errorCognome;
			}
			set
			{
				utente.errorCognome = value;
				NotifyPropertyChanged("IsVisibleCognome");
			}
		}

		/// <summary>
		/// Like ScadenzaTS, a non-blank value is cut to its first ten characters, so shorter
		/// non-blank input cannot be stored here.
		/// </summary>
		public string DataNascita
		{
			get
			{
				return utente.dataNascita;
			}
			set
			{
				utente.dataNascita = value;
				if (!string.IsNullOrWhiteSpace(utente.dataNascita))
				{
					utente.dataNascita = utente.dataNascita.Substring(0, 10);
				}
				NotifyPropertyChanged("DataNascita");
			}
		}
		public string ErrorDataNascitaMessage
		{
			get
			{
				return utente.errorDataNascitaMessage;
			}
			set
			{
				utente.errorDataNascitaMessage = value;
				NotifyPropertyChanged("ErrorDataNascitaMessage");
			}
		}

		public bool IsVisibleDataNascita
		{
			get
			{
				return utente.errorDataNascita;
			}
			set
			{
				utente.errorDataNascita = value;
				NotifyPropertyChanged("IsVisibleDataNascita");
			}
		}

		public string Sesso
		{
			get
			{
				return utente.sesso;
			}
			set
			{
				utente.sesso = value;
				NotifyPropertyChanged("Sesso");
			}
		}
		public string ErrorSessoMessage
		{
			get
			{
				return utente.errorSessoMessage;
			}
			set
			{
				utente.errorSessoMessage = value;
				NotifyPropertyChanged("ErrorSessoMessage");
			}
		}

		public bool IsVisibleSesso
		{
			get
			{
				return utente.errorSesso;
			}
			set
			{
				utente.errorSesso = value;
				NotifyPropertyChanged("IsVisibleSesso");
			}
		}

		public string LuogoDiNascita
		{
			get
			{
				return utente.luogoDiNascita;
			}
			set
			{
				utente.luogoDiNascita = value;
				NotifyPropertyChanged("LuogoDiNascita");
			}
		}
		public string ErrorLuogoDiNascitaMessage
		{
			get
			{
				return utente.errorLuogoDiNascitaMessage;
			}
			set
			{
				utente.errorLuogoDiNascitaMessage = value;
				NotifyPropertyChanged("ErrorLuogoDiNascitaMessage");
			}
		}

		public bool IsVisibleLuogoDiNascita
		{
			get
			{
				return utente.errorLuogoDiNascita;
			}
			set
			{
				utente.errorLuogoDiNascita = value;
				NotifyPropertyChanged("IsVisibleLuogoDiNascita");
			}
		}

		/// <summary>
		/// A non-blank province runs configuraListaComuni. That method empties ListaComuni and
		/// clears ComuneResidenza synchronously, before this notification goes out. The comuni list
		/// for the new province only arrives later, once the server call completes.
		/// </summary>
		public string ProvinciaResidenza
		{
			get
			{
				return utente.provinciaResidenza;
			}
			set
			{
				utente.provinciaResidenza = value;
				if (!string.IsNullOrWhiteSpace(utente.provinciaResidenza))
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
				return utente.errorProvinciaResidenzaMessage;
			}
			set
			{
				utente.errorProvinciaResidenzaMessage = value;
				NotifyPropertyChanged("ErrorProvinciaResidenzaMessage");
			}
		}

		public bool IsVisibleProvinciaResidenza
		{
			get
			{
				return utente.errorProvinciaResidenza;
			}
			set
			{
				utente.errorProvinciaResidenza = value;
				NotifyPropertyChanged("IsVisibleProvinciaResidenza");
			}
		}

		/// <summary>
		/// A non-blank comune is looked up in ListaComuni, case-insensitively, to fill the postal
		/// code, ISTAT code and province abbreviation. Clearing it to null skips the lookup and
		/// keeps the old codes.
		/// </summary>
		public string ComuneResidenza
		{
			get
			{
				return utente.comuneResidenza;
			}
			set
			{
				utente.comuneResidenza = value;
				if(!string.IsNullOrWhiteSpace(utente.comuneResidenza))
				{
					configuraComuneSelezionato();
				}
				NotifyPropertyChanged("ComuneResidenza");
			}
		}

		public string ErrorComuneResidenzaMessage
		{
			get
			{
				return utente.errorComuneResidenzaMessage;
			}
			set
			{
				utente.errorComuneResidenzaMessage = value;
				NotifyPropertyChanged("ErrorComuneResidenzaMessage");
			}
		}

		public bool IsVisibleComuneResidenza
		{
			get
			{
				return utente.errorComuneResidenza;
			}
			set
			{
				utente.errorComuneResidenza = value;
				NotifyPropertyChanged("IsVisibleComuneResidenza");
			}
		}

		public string IndirizzoResidenza
		{
			get
			{
				return utente.indirizzoResidenza;
			}
			set
			{
				utente.indirizzoResidenza = value;
				NotifyPropertyChanged("IndirizzoResidenza");
			}
		}

		public string ErrorIndirizzoResidenzaMessage
		{
			get
			{
				return utente.errorIndirizzoResidenzaMessage;
			}
			set
			{
				utente.errorIndirizzoResidenzaMessage = value;
				NotifyPropertyChanged("ErrorIndirizzoResidenzaMessage");
			}
		}

		public bool IsVisibleIndirizzoResidenza
		{
			get
			{
				return utente.errorIndirizzoResidenza;
			}
			set
			{
				utente.errorIndirizzoResidenza = value;
				NotifyPropertyChanged("IsVisibleIndirizzoResidenza");
			}
		}

		/// <summary>
		/// Maps the chosen description to its id with an exact, case-sensitive comparison, unlike
		/// the other lookups. An unmatched value leaves codStatoCivile unchanged, and the list must
		/// already be loaded when the setter runs.
		/// </summary>
		public string StatoCivile
		{
			get
			{
				return utente.statoCivile;
			}
			set
			{
				utente.statoCivile = value;
				if (!string.IsNullOrWhiteSpace(utente.statoCivile))
				{
					foreach (ResponseStatoCivile statoRisposta in ListaStatiCivili)
                    {
						if(statoRisposta.descrizione == utente.statoCivile)
                        {
							utente.codStatoCivile = statoRisposta.id;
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
				return utente.errorStatoCivileMessage;
			}
			set
			{
				utente.errorStatoCivileMessage = value;
				NotifyPropertyChanged("ErrorStatoCivileMessage");
			}
		}

		public bool IsVisibleStatoCivile
		{
			get
			{
				return utente.errorStatoCivile;
			}
			set
			{
				utente.errorStatoCivile = value;
				NotifyPropertyChanged("IsVisibleStatoCivile");
			}
		}

		public string NumeroCellulare
		{
			get
			{
				return utente.numeroCellulare;
			}
			set
			{
				utente.numeroCellulare = value;
				NotifyPropertyChanged("NumeroCellulare");
			}
		}
		public string ErrorNumeroCellulareMessage
		{
			get
			{
				return utente.errorNumeroCellulareMessage;
			}
			set
			{
				utente.errorNumeroCellulareMessage = value;
				NotifyPropertyChanged("ErrorNumeroCellulareMessage");
			}
		}

		public bool IsVisibleNumeroCellulare
		{
			get
			{
				return utente.errorNumeroCellulare;
			}
			set
			{
				utente.errorNumeroCellulare = value;
				NotifyPropertyChanged("IsVisibleNumeroCellulare");
			}
		}

		public string NumeroFisso
		{
			get
			{
				return utente.numeroFisso;
			}
			set
			{
				utente.numeroFisso = value;
				NotifyPropertyChanged("NumeroFisso");
			}
		}
		public string ErrorNumeroFissoMessage
		{
			get
			{
				return utente.errorNumeroFissoMessage;
			}
			set
			{
				utente.errorNumeroFissoMessage = value;
				NotifyPropertyChanged("ErrorNumeroFissoMessage");
			}
		}

		public bool IsVisibleNumeroFisso
		{
			get
			{
				return utente.errorNumeroFisso;
			}
			set
			{
				utente.errorNumeroFisso = value;
				NotifyPropertyChanged("IsVisibleNumeroFisso");
			}
		}

		public string Email
		{
			get
			{
				return utente.email;
			}
			set
			{
				utente.email = value;
				NotifyPropertyChanged("Email");
			}
		}
		public string ErrorEmailMessage
		{
			get
			{
				return utente.errorEmailMessage;
			}
			set
			{
				utente.errorEmailMessage = value;
				NotifyPropertyChanged("ErrorEmailMessage");
			}
		}

		public bool IsVisibleErrorEmail
		{
			get
			{
				return utente.errorEmail;
			}
			set
			{
				utente.errorEmail = value;
				NotifyPropertyChanged("IsVisibleErrorEmail");
			}
		}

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
		#endregion

		#region Fine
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
		/// <summary>
		/// True while a server call from this view model is running; each method that sets it
		/// clears it again when its call finishes.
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
		/// <summary>
		/// Text returned by the step 2 response; ControlloDatiAccount separately copies the step 1
		/// response's text into TestoMessaggioDiSuccesso.
		/// </summary>
		public string MessaggioSuccessoRegistrazione
		{
			get
			{
				return utente.messaggioSuccessoRegistrazione;
			}
			set
			{
				utente.messaggioSuccessoRegistrazione = value;
				NotifyPropertyChanged("MessaggioSuccessoRegistrazione");
			}
		}

		#endregion
		#endregion

		/// <summary>
		/// Starts at step 1, wires the commands and fetches the four picker lists one after
		/// another. It blocks until all four calls finish, so the lists are set before the
		/// constructor returns.
		/// </summary>
		public AggiungiContattoViewModel()
		{
			StatusStep1 = StepStatus.InProgress;
			StatusStep2 = StepStatus.NotStarted;
			// Command names and handlers differ. CommandControlloDatiPersonali submits step 1 and
			// CommandControlloDatiInfoPersonali submits step 2. CommandRitornaDatiPersonali goes
			// back to step 1, and CommandRitornaDatiAccount leaves for the contacts page.
			CommandControlloDatiPersonali = new Command(ControlloDatiAccount);

			CommandRitornaDatiPersonali = new Command(RitornaDatiAccount);

			CommandControlloDatiInfoPersonali = new Command(ControlloDatiPersonali);

			CommandRitornaAllaRubrica = new Command(RitornaAllaRubrica);

			ApriFotocameraPrimoCodice = new Command(ScanCFMethod);

			CommandRitornaDatiAccount = new Command(ritornaAllaRubrica);

			// Each list is loaded independently: on error its property stays null and an alert is
			// shown, and the next list is still requested.
			Task.Run(async () =>
			{
				var listaProvinceConnessio = await Connessioni.ListaProvince().ConfigureAwait(true);
				if (String.IsNullOrWhiteSpace(listaProvinceConnessio.errore))
				{
					ListaProvince = listaProvinceConnessio.data;
				}
				else
				{
					await DisplayAlertStatic.DisplayAllertMessage(listaProvinceConnessio.errore, true).ConfigureAwait(true);
				}

				var listaStatiCivilConnessio = await Connessioni.ListaStatiCivili().ConfigureAwait(true);
				if (String.IsNullOrWhiteSpace(listaStatiCivilConnessio.errore))
				{
					ListaStatiCivili = listaStatiCivilConnessio.data;
				}
				else
				{
					await DisplayAlertStatic.DisplayAllertMessage(listaStatiCivilConnessio.errore, true).ConfigureAwait(true);
				}

				var listaStruttureConnessio = await Connessioni.ListaStrutture().ConfigureAwait(true);
				if (String.IsNullOrWhiteSpace(listaStruttureConnessio.errore))
				{
					ListaStrutture = listaStruttureConnessio.data;
				}
				else
				{
					await DisplayAlertStatic.DisplayAllertMessage(listaStruttureConnessio.errore, true).ConfigureAwait(true);
				}

				var listaNazioniConnessio = await Connessioni.ListaNazioniCittadinanza().ConfigureAwait(true);
				if (String.IsNullOrWhiteSpace(listaNazioniConnessio.errore))
				{
					ListaNazioni = listaNazioniConnessio.data;
				}
				else
				{
					await DisplayAlertStatic.DisplayAllertMessage(listaNazioniConnessio.errore, true).ConfigureAwait(true);
				}

			}).Wait();



		}

		#region service
		/// <summary>
		/// Contains no await, so it runs synchronously. It replaces the root page with a fresh
		/// contacts page, dropping the current navigation stack without refreshing the contact
		/// data.
		/// </summary>
		private async void ritornaAllaRubrica()
		{
			App.Current.MainPage = new NavigationPage(new PaginaContatti());
		}
		/// <summary>
		/// Opens the scanner only when the camera permission comes back Granted; any other status
		/// does nothing. The scan page receives this view model instance.
		/// </summary>
		private async void ScanCFMethod()
		{
			try
			{
				PermissionStatus status = await Controllo.Permesso(Permission.Camera).ConfigureAwait(true);
				if (PermissionStatus.Granted == status)
				{
					var customScanPage = new CustomScanPage(this);
					await App.Current.MainPage.Navigation.PushAsync(customScanPage).ConfigureAwait(true);

				}
			}
			catch (Exception ex)
			{
				await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "codice fiscale open camera", true).ConfigureAwait(true);
			}
		}

		/// <summary>
		/// Submits step 1 with the full utente and step number 1. Returned values and error flags
		/// are copied back first, and the form moves to step 2 only when the response sets
		/// controlloStep2. A server error leaves the form on step 1 with an alert.
		/// </summary>
		private async void ControlloDatiAccount()
		{
			IsInputPage = true;
			var response = await Connessioni.AggiungiContatto(utente, 1).ConfigureAwait(true);

			if (String.IsNullOrWhiteSpace(response.errore))
			{
				riempiCampiPostConnessione(response.data, 1);
				if (utente.controlloStep2)
				{
					IsVisibleInfoPersonaliLayout = false;
					// Before the progress bar advances, the stored contacts are refreshed, so the
					// step statuses change only after that call completes.
					IsVisibleInfoContattoLayout = true;
					TestoMessaggioDiSuccesso = response.data.messaggioSuccessoRegistrazione;
					await DatiContatti.RiceviUtenze().ConfigureAwait(true);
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
		/// Returns to the step 1 layout and restores the constructor's step states. Entered values
		/// and error flags in utente are kept as they are.
		/// </summary>
		private void RitornaDatiAccount()
		{
			IsVisibleInfoPersonaliLayout = true;
			IsVisibleInfoContattoLayout = false;
			StatusStep1 = StepStatus.InProgress;
			StatusStep2 = StepStatus.NotStarted;
		}

		/// <summary>
		/// Submits step 2 with number 2. The completion layout is shown only when the response sets
		/// controlloStep3. StatusStep1 was already marked Completed by step 1, so only step 2
		/// changes here.
		/// </summary>
		private async void ControlloDatiPersonali()
		{
			IsInputPage = true;
			var response = await Connessioni.AggiungiContatto(utente, 2).ConfigureAwait(true);

			if (String.IsNullOrWhiteSpace(response.errore))
			{
				try
				{
					riempiCampiPostConnessione(response.data, 2);

					if (utente.controlloStep3)
					{
						IsVisibleInfoContattoLayout = false;
						IsVisibleFineAggiungiContattoLayout = true;
						StatusStep2 = StepStatus.Completed;

					}
				}
				catch (Exception e)
				{
					await DisplayAlertStatic.DisplayAllertCatch(e.Message, "ControlloDatiPersonali", true).ConfigureAwait(true);
				}

			}
			else
			{
				await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
			}
			IsInputPage = false;
		}

		/// <summary>
		/// Refreshes the stored contacts first, then replaces the root page with the tabbed home
		/// page inside a new navigation stack.
		/// </summary>
		private async void RitornaAllaRubrica()
		{
			await DatiContatti.RiceviUtenze().ConfigureAwait(true);
			App.Current.MainPage = new NavigationPage(new HomePageTabbed());
		}
		#endregion
		#region Generale
		/// <summary>
		/// Copies one step's server response into the form through the bound properties, so every
		/// change raises a notification; any step number other than 1 or 2 does nothing.
		/// </summary>
		private void riempiCampiPostConnessione(DatiUtenza response, int step)
		{
			switch (step)
			{
				case 1:
					{
						// Step 1 never writes CodiceFiscale or CodiceTS. That keeps this method,
						// when called from the autofill, from setting those properties again and
						// restarting the conversion.
						ErrorCodiceFiscaleMessage = response.errorCodiceFiscaleMessage;
						IsVisibleCodiceFiscale = response.errorCodiceFiscale;

						ErrorCodiceTSMessage = response.errorCodiceTSMessage;
						IsVisibleCodiceTS = response.errorCodiceTS;
						// These pass through the ScadenzaTS and DataNascita setters, so the server
						// values are cut to ten characters. A blank ScadenzaTS also clears the
						// autofill indicator at this point.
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
						// The birthplace ISTAT code and the controlloStep2 flag have no bound
						// property, so they are written straight into utente.
						utente.istatLuogoDiNascita = response.istatLuogoDiNascita;
						ErrorLuogoDiNascitaMessage = response.errorLuogoDiNascitaMessage;
						IsVisibleLuogoDiNascita = response.errorLuogoDiNascita;
						utente.controlloStep2 = response.controlloStep2;
					}
					break;
				case 2:
					{
						// Step 2 copies error data for citizenship, province, comune, address and
						// marital status but not their values. The user's choices stay in place,
						// and their lookup setters do not run again.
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
						utente.controlloStep3 = response.controlloStep3;
						MessaggioSuccessoRegistrazione = response.messaggioSuccessoRegistrazione;
					}
					break;
			}
		}

		private void ConvertiCodiceFiscale()
		{
			// Both codes must be complete together. With a 16-character fiscal code and an empty
			// CodiceTS nothing happens, and the call only goes out once CodiceTS reaches 5
			// characters.
			if (!string.IsNullOrWhiteSpace(utente.codiceFiscale) && utente.codiceFiscale.Length == 16 && !string.IsNullOrWhiteSpace(utente.codiceTS) && utente.codiceTS.Length == 5)
			{
				// The server call is queued on the main thread and not awaited. The setter that
				// called it returns and raises its own change notification before the autofilled
				// fields arrive.
				Device.BeginInvokeOnMainThread(async () =>
				{
					IsInputPage = true;
					var response = await Connessioni.ConvertiCodiceFiscale(utente, false).ConfigureAwait(true);

					if (String.IsNullOrWhiteSpace(response.errore))
					{
						try
						{
							// The step 1 copy sets the two code error flags that the next check
							// reads, so it must come first.
							riempiCampiPostConnessione(response.data, 1);
							if (!utente.errorCodiceFiscale && !utente.errorCodiceTS)
							{
								IsVisibeAutoRiempimento = true;
							}
						}
						catch (Exception e)
						{
							await DisplayAlertStatic.DisplayAllertCatch(e.Message, "ConvertiCodiceFiscale", false).ConfigureAwait(true);
						}

					}
					else
					{
						await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
					}
					IsInputPage = false;
				});

			}
		}

		/// <summary>
		/// Resolves the province name to its ISTAT code, case-insensitively, and fetches that
		/// province's comuni. The list is reset to empty before the search. It stays empty when no
		/// province matches or when the comuni call returns an error, since that error is not
		/// shown.
		/// </summary>
		private async void configuraListaComuni()
		{
			try
			{
				string istat = "";
				bool found = false;
				ListaComuni = new List<ResponseComuni>();
				ComuneResidenza = null;
				foreach (ResponseProvincie provincie in ListaProvince)
				{
					if (provincie.provincia.ToUpper() == utente.provinciaResidenza.ToUpper())
					{
						// IsInputPage is raised only after a match, but the finally block clears
						// it on every path, including a failed lookup.
						IsInputPage = true;
						istat = provincie.codIstat;
						utente.codIstatProvinciaResidenza = provincie.codIstat;
						found = true;
						break;
					}
				}
				if (found)
				{
					// Everything before this await runs synchronously inside the
					// ProvinciaResidenza setter; the comuni list is assigned later when the call
					// completes.
					var listaComuniConnessio = await Connessioni.ListaComuni(istat).ConfigureAwait(true);
					if (String.IsNullOrWhiteSpace(listaComuniConnessio.errore))
					{
						ListaComuni = listaComuniConnessio.data;
					}
				}
			}
			catch (Exception e)
			{
				await DisplayAlertStatic.DisplayAllertCatch(e.Message, "ErrorConfiguraListaComuni", true).ConfigureAwait(true);
			}
			finally
			{
				IsInputPage = false;
			}


		}

		/// <summary>
		/// Has no await outside the catch, so the lookup completes inside the ComuneResidenza
		/// setter. A null ListaComuni or a null name in the list throws into the catch, which shows
		/// an alert. Without a match, the postal code and codes from the previous comune are kept.
		/// </summary>
		private async void configuraComuneSelezionato()
		{
			try
			{
				foreach (ResponseComuni comuni in ListaComuni)
				{
					if (comuni.nome.ToUpper() == utente.comuneResidenza.ToUpper())
					{
						utente.capResidenza = comuni.cap;
						utente.codIstatComuneResidenza = comuni.codice;
						utente.provinciaResidenzaSigla = comuni.provinciaSigla;
						break;
					}
				}
			}
			catch (Exception e)
			{
				await DisplayAlertStatic.DisplayAllertCatch(e.Message, "configuraComuneSelezionato", true).ConfigureAwait(true);
			}


		}

		/// <summary>
		/// Matches the nation case-insensitively and stores its ISTAT code. The field, not the
		/// Cittadinanza property, is assigned so the setter does not run again. Without a match the
		/// typed text stays and the ISTAT code keeps its earlier value.
		/// </summary>
		private async void configuraNazioneSelezionata()
		{
			try
			{
				foreach (ResponseNazione nazione in ListaNazioni)
				{
					if (nazione.descrizione.ToUpper() == utente.cittadinanza.ToUpper())
					{
						utente.istatCittadinanza = nazione.istat;
						utente.cittadinanza = nazione.descrizione;
						break;
					}
				}
			}
			catch (Exception e)
			{
				await DisplayAlertStatic.DisplayAllertCatch(e.Message, "configuraComuneSelezionato", true).ConfigureAwait(true);
			}


		}

		#endregion
	}
}
