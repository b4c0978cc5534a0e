/*
 * Shows the same facility list as the Asl variant, but a tapped facility leads to PridaNex offers.
 * The facility's codiceStruttura is sent to ListaOffertePridaNex, and a non-empty result is shown
 * on a pushed PropostePridaNex page bound to a new PropostaPridaNexViewModel. The cancel action
 * matches the Asl one: confirm, call the cancel service, and reset the root to a home page.
 */
using AlleLin.Models.ResponseConnessioni.Asl;
using AlleLin.Services;
using AlleLin.ViewModels;
using AlleLin.Views.Home;
using AlleLin.Views.Prenotazione.PridaNex;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Prenotazione.PridaNex
{
	public class ListaStrutturePropostePridaNexViewModel : BaseViewModel
	{


		protected Boolean _isBusy;
		protected List<ResponseStruttureErogatriciAsl> _listaStruttureErogatrici;

		/// <summary>
		/// With null, neither the list nor the commands are set, so the page has nothing to tap or
		/// cancel.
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
		/// On success the navigation root is replaced, so no back navigation to these pages
		/// remains.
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
		/// Handles only Syncfusion ItemTappedEventArgs. Unlike the Asl variant, only the facility
		/// code is sent, not the whole item. The service returns a list of lists, and each inner
		/// list is one page of proposals for the next view model to step through. An empty outer
		/// list shows the no-service message instead of navigating.
		/// </summary>
		public async void ConfermaStrutturaMetod(object obj)
		{
			try
			{
				if (obj is Syncfusion.ListView.XForms.ItemTappedEventArgs args)
				{
					var by = args.ItemData as ResponseStruttureErogatriciAsl;					
					IsBusy = true;

					// The tapped item is read with as, so by is null for an item of another type.
					var response = await Services.Connessioni.ListaOffertePridaNex(by.codiceStruttura).ConfigureAwait(true);

					if (string.IsNullOrWhiteSpace(response.errore))
					{
						PropostePridaNex propostaView = new PropostePridaNex();
						if (response.data.Count > 0)
						{
							PropostaPridaNexViewModel propostaViewModel = new PropostaPridaNexViewModel(response.data);

							propostaView.BindingContext = propostaViewModel;
							await Application.Current.MainPage.Navigation.PushAsync(propostaView).ConfigureAwait(true);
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
