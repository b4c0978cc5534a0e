/*
 * Holds the bindable visibility flags, date and busy state for the availability confirmation
 * screen, plus its two booking actions. GetDataCorrente runs in the constructor, so DataCorrente
 * starts as today's date. The cancel action asks the user, calls the cancel service and resets
 * navigation to a fresh home page. The confirm action asks with a vocabulary message, confirms the
 * appointment and pops back to the navigation root. Fields are protected so derived view models
 * can read and set them directly.
 */
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni.Asl;
using AlleLin.Services;
using AlleLin.ViewModels;
using AlleLin.Views.Home;
using AlleLin.Views.Prenotazione.Asl;
using Syncfusion.SfPicker.XForms;
using System;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Prenotazione.Asl
{
	public class TemplateConfermaDisponibilitaAslViewModel : BaseViewModel
	{
		protected bool _isBusy, _isVisiblePicker;
		protected string _data;
		protected bool _isVisibleStakRifiutaDisponibilita;
		protected bool _isVisibleStackProssimaDisp;
		protected bool _isVisibleMorePrest = false;
		protected bool _leftArrow, _rightArrow;
		/// <summary>
		/// annoS starts empty while meseS and giornoS start null; GetDataCorrente overwrites all
		/// three.
		/// </summary>
		protected string annoS = "", meseS,giornoS;
		protected int giorno, mese, anno;
		protected Boolean _isVisibleOnePrest = true;

		protected DateTime _dataCorrente;
		/// <summary>
		/// GetDataCorrente must run here for DataCorrente to hold today rather than DateTime's
		/// default value.
		/// </summary>
		public TemplateConfermaDisponibilitaAslViewModel()
		{
			AnnullaImpegnativa = new Command(AnnullaImpegnativaMethod);
			ConfermaAppuntamentoCommand = new Command(ConfermaAppuntamentoMetod);
			GetDataCorrente();
		}

		public bool IsVisibleStackProssimaDisp
		{
			get
			{
				return _isVisibleStackProssimaDisp;
			}
			set
			{
				_isVisibleStackProssimaDisp = value;
				NotifyPropertyChanged(nameof(IsVisibleStackProssimaDisp));
			}
		}

		public bool IsVisibleStakRifiutaDisponibilita
		{
			get
			{
				return _isVisibleStakRifiutaDisponibilita;
			}
			set
			{
				_isVisibleStakRifiutaDisponibilita = value;
				NotifyPropertyChanged(nameof(IsVisibleStakRifiutaDisponibilita));
			}
		}

		public DateTime DataCorrente
		{
			get { return _dataCorrente; }
			set
			{
				_dataCorrente = value;
				NotifyPropertyChanged(nameof(DataCorrente));
			}
		}

		public bool IsBusy
		{
			get { return _isBusy; }
			set
			{
				_isBusy = value;
				NotifyPropertyChanged(nameof(IsBusy));
			}
		}
		public bool IsVisiblePicker
		{
			get { return _isVisiblePicker; }
			set
			{
				_isVisiblePicker = value;
				NotifyPropertyChanged(nameof(IsVisiblePicker));
			}
		}
		public string Data
		{
			get { return _data; }
			set
			{
				_data = value;
				NotifyPropertyChanged(nameof(Data));
			}
		}
		public bool RightArrow
		{
			get { return _rightArrow; }
			set
			{
				_rightArrow = value;
				NotifyPropertyChanged(nameof(RightArrow));
			}
		}
		public bool LeftArrow
		{
			get { return _leftArrow; }
			set
			{
				_leftArrow = value;
				NotifyPropertyChanged(nameof(LeftArrow));
			}
		}
		public bool IsVisibleMorePrest
		{
			get { return _isVisibleMorePrest; }
			set
			{
				_isVisibleMorePrest = value;
				NotifyPropertyChanged(nameof(IsVisibleMorePrest));
			}
		}
		public bool IsVisibleOnePrest
		{
			get { return _isVisibleOnePrest; }
			set
			{
				_isVisibleOnePrest = value;
				NotifyPropertyChanged(nameof(IsVisibleOnePrest));
			}
		}

		public Command AperturaPickerCommand { get; set; }
		public Command AnnullaImpegnativa { get; set; }
		public Command ConfermaAppuntamentoCommand { get; set; }

		/// <summary>
		/// Rebuilds today's date from its day, month and year by formatting each part to text and
		/// parsing it back. As a result, DataCorrente is today at midnight, and the string and int
		/// fields hold the same parts. Any exception is shown through the catch alert, which is not
		/// awaited because the method is synchronous.
		/// </summary>
		public void GetDataCorrente()
		{
			try
			{
				giornoS = System.DateTime.Today.Day.ToString();
				giorno = Int32.Parse(giornoS);
				meseS = System.DateTime.Now.Month.ToString();
				mese = Int32.Parse(meseS);
				annoS = System.DateTime.Now.Year.ToString();
				anno = Int32.Parse(annoS);
				DataCorrente = new DateTime(anno, mese, giorno);
			}
			catch (Exception ex)
			{

				DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Get data corrente").ConfigureAwait(true);
			}
		}

		/// <summary>
		/// Only reveals the picker and makes no service call.
		/// </summary>
		public void ProssimaDisponibilitaDataMetod()
		{
			IsVisiblePicker = true;
		}


		/// <summary>
		/// Follows the same flow as the cancel in the facility list: confirm, call the cancel
		/// service, and on success show its message and make a new home page the root. Any
		/// exception shows a fixed generic message rather than the exception text.
		/// </summary>
		public async void AnnullaImpegnativaMethod()
		{
			try
			{
				bool response = await DisplayAlertStatic.DisplayAllertMessageQuestion("Sei sicuro di voler annullare la prenotazione?").ConfigureAwait(true);
				if (response)
				{
					IsBusy = true;
					var responseAnnulla = await Services.Connessioni.annullaPrenotazioneSospesa().ConfigureAwait(true);
					if (string.IsNullOrWhiteSpace(responseAnnulla.errore))
					{
						await DisplayAlertStatic.DisplayAllertMessage(responseAnnulla.data).ConfigureAwait(true);
						Application.Current.MainPage = new NavigationPage(new HomePageTabbed());
					}
					else
					{
						await DisplayAlertStatic.DisplayAllertMessage(responseAnnulla.errore).ConfigureAwait(true);
					}

					IsBusy = false;
				}
			}
			catch (Exception)
			{
				await DisplayAlertStatic.DisplayAllertCatch("Qualcosa è andato storto, riprovare", "Annulla impegnativa conferma asl").ConfigureAwait(true);
				IsBusy = false;
			}
		}
		/// <summary>
		/// After the user accepts the pre-booking message, it confirms the appointment with true
		/// and 0 as arguments. On success the message is shown with false as its second argument.
		/// PopToRootAsync is then queued on the main thread, which returns to the first page of the
		/// current stack instead of replacing the root.
		/// </summary>
		public async void ConfermaAppuntamentoMetod()
		{
			try
			{
				bool response = await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.messaggioPrePrenotazione).ConfigureAwait(true);
				if (response)
				{
					IsBusy = true;

					var responseOfferta = await Services.Connessioni.ConfermaAppuntamentoAsl(true, 0).ConfigureAwait(true);

					if (string.IsNullOrWhiteSpace(responseOfferta.errore))
					{
						await DisplayAlertStatic.DisplayAllertMessage(responseOfferta.data, false).ConfigureAwait(true);
						Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => await Application.Current.MainPage.Navigation.PopToRootAsync().ConfigureAwait(true));

					}
					else
					{
						await DisplayAlertStatic.DisplayAllertMessage(responseOfferta.errore).ConfigureAwait(true);
					}
					IsBusy = false;
				}
			}
			catch (Exception ex)
			{
				await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Conferma appuntamento asl").ConfigureAwait(true);
				IsBusy = false;
			}

		}

	}
}
