/*
 * Lets the user pick one facility from a proposed list, then either look up that facility's
 * availability or cancel the pending booking. A tapped list item goes through
 * ConfermaStrutturaMetod to the availability service. A non-empty result is wrapped in a
 * ConfermaDisponibilitaStrutturaAslModelView, which becomes the binding context of a newly pushed
 * ConfermaDisponibilitaAsl page. IsBusy is raised around each service call so the view can show
 * progress.
 */
using AlleLin.Models.ResponseConnessioni.Asl;
using AlleLin.Services;
using AlleLin.ViewModels;
using AlleLin.Views.Home;
using AlleLin.Views.Prenotazione.Asl;
using AlleLin.Views.Prenotazione.PridaNex;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Prenotazione.Asl
{
	public class ListaStrutturePropostePridaNexViewModel : BaseViewModel
	{

		protected Boolean _isBusy;
		protected List<ResponseStruttureErogatriciAsl> _listaStruttureErogatrici;

		/// <summary>
		/// The list and both commands are set only when a response is given. With the default null,
		/// both commands stay null, so bound buttons and taps do nothing.
		/// </summary>
		public ListaStrutturePropostePridaNexViewModel(List<ResponseStruttureErogatriciAsl> response = null)
		{
			if (response != null)
			{
				ListaStruttureErogatrici = response;
				ConfermaStrutturaCommand = new Command(ConfermaStrutturaMetod);
				AnnullaImpegnativa = new Command(AnnullaImpegnativaMethod);
			}
		}
		/// <summary>
		/// Asks for confirmation first. On a successful cancellation it shows the service message
		/// and replaces the whole navigation root with a new home page, which discards the booking
		/// pages. On a service error it only shows the error and stays on this page.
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
			catch (Exception ex)
			{
				await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Annulla impegnativa method pagina lista strutture proposte asl").ConfigureAwait(true);
				IsBusy = false;
			}
		}
		/// <summary>
		/// Acts only on Syncfusion ItemTappedEventArgs and ignores any other parameter. The tapped
		/// item is passed whole to the availability search. An empty data list shows the no-service
		/// message instead of navigating.
		/// </summary>
		public  async void ConfermaStrutturaMetod(object obj)
		{
			try
			{
				if (obj is Syncfusion.ListView.XForms.ItemTappedEventArgs args)
				{
					ResponseStruttureErogatriciAsl strutturaSelezionata = args.ItemData as ResponseStruttureErogatriciAsl;					
					IsBusy = true;

					var response = await Services.Connessioni.RicercaDisponibilitaStrutturaAsl(strutturaSelezionata).ConfigureAwait(true);

					if (string.IsNullOrWhiteSpace(response.errore))
					{						
						ConfermaDisponibilitaAsl visualizzazioneModalitaDispoAsl = new ConfermaDisponibilitaAsl();
						if (response.data.Count > 0)
						{
							ConfermaDisponibilitaStrutturaAslModelView confermaDisponibilitaAslView = new ConfermaDisponibilitaStrutturaAslModelView(response.data, strutturaSelezionata);

							visualizzazioneModalitaDispoAsl.BindingContext = confermaDisponibilitaAslView;
							await Application.Current.MainPage.Navigation.PushAsync(visualizzazioneModalitaDispoAsl).ConfigureAwait(true);

						}
						else
						{
							await DisplayAlertStatic.DisplayAllertMessage(Models.ClasseVocabolario.Vocabolario.messaggioNessunaPrestazione).ConfigureAwait(true);
						}
						IsBusy = false;
					}
					else
					{
						await DisplayAlertStatic.DisplayAllertMessage(response.errore).ConfigureAwait(true);
					}
					IsBusy = false;
				}
			}
			catch (Exception ex)
			{

				await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Conferma struttura method pagina listra strutture asl").ConfigureAwait(true);
				IsBusy = false;
			}
		}
		/// <summary>
		/// Replacing the list raises a change notification, so the bound list view reloads.
		/// </summary>
		public List<ResponseStruttureErogatriciAsl> ListaStruttureErogatrici
		{
			get { return _listaStruttureErogatrici; }
			set
			{
				_listaStruttureErogatrici = value;
				NotifyPropertyChanged(nameof(ListaStruttureErogatrici));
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

		public Command ConfermaStrutturaCommand { get; set; }
		public Command AnnullaImpegnativa { get; set; }
	}
}
