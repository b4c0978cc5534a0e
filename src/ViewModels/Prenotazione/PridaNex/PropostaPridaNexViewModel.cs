/*
 * Pages through groups of PridaNex proposals, then turns the shown group into an actual offer or
 * fetches further availability. The constructor keeps the list of lists in response and shows the
 * group at IndexPrest, which is 1-based, through ControlloPrestazioni. The arrow commands move
 * IndexPrest and toggle LeftArrow and RightArrow at the ends. ConfermaPropostaMethod swaps in the
 * effective offer and clears response, after which only the next-availability calls change
 * ProposteDisponibili. Refusing loads the facility list and replaces this page with it.
 */
using AlleLin.Models.Prenotazione.PridaNex;
using AlleLin.Models.ResponseConnessioni.Asl;
using AlleLin.Services;
using AlleLin.Views.Home;
using AlleLin.Views.Prenotazione.PridaNex;
using Syncfusion.SfPicker.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Prenotazione.PridaNex
{
	public class PropostaPridaNexViewModel : TemplatePridaNex
	{

		protected int _indexPrest, _countPrest;
		protected List<List<ListaPropostePridaNex>> response;
		protected List<ListaPropostePridaNex> _ProposteDisponibili;
		protected string titoloPagina = "";
		/// <summary>
		/// With null nothing is set, including the commands. A single group hides the arrows and
		/// shows the one-item layout; with several groups, only the right arrow starts visible. The
		/// facility list builds this only with a non-empty list, so index 0 exists.
		/// </summary>
		public PropostaPridaNexViewModel(List<List<ListaPropostePridaNex>> response)
		{
			if (response != null)
			{
				TitoloPagina = "Proposte presunte";
				IsVisibleStakRifiutaDisponibilita = true;
				IsVisibleStackProssimaDisp = false;

				this.response = response;
				CountPrest = response.Count;
				// primo elemento nella lista
				IndexPrest = 1;
				CountPrest = response.Count;

				if (response.Count > 1)
				{
					IsVisibleMorePrest = true;
					IsVisibleOnePrest = false;
					LeftArrow = false;
					RightArrow = true;
				}
				else
				{
					IsVisibleMorePrest = false;
					IsVisibleOnePrest = true;
				}
				ControlloPrestazioni(response[IndexPrest - 1]);
				ConfermaProposta = new Command(ConfermaPropostaMethod);
				RightArrowCliked = new Command(RightArrowMethod);
				LeftArrowCliked = new Command(LeftArrowMethod);
				ProssimaDisponibilitaCommand = new Command(ProssimaDisponibilitaMetod);
				ProssimaDisponibilitaDataCommand = new Command(ProssimaDataMetod);
				RifiutaPrimaDisponibilitaCommand = new Command(RifiutaPrimaDisponibilitaMethod);
			}
		}
		public int CountPrest
		{
			get { return _countPrest; }
			set
			{
				_countPrest = value;
				NotifyPropertyChanged(nameof(CountPrest));
			}
		}
		public int IndexPrest
		{
			get { return _indexPrest; }
			set
			{
				_indexPrest = value;
				NotifyPropertyChanged(nameof(IndexPrest));
			}
		}
		public string TitoloPagina
		{
			get
			{
				return titoloPagina;
			}
			set
			{
				titoloPagina = value;
				NotifyPropertyChanged(nameof(TitoloPagina));
			}
		}
		public List<ListaPropostePridaNex> ProposteDisponibili
		{
			get { return _ProposteDisponibili; }
			set
			{
				_ProposteDisponibili = value;
				NotifyPropertyChanged(nameof(ProposteDisponibili));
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

		public Command RifiutaPrimaDisponibilitaCommand { get; set; }
		public Command ConfermaProposta { get; set; }
		public Command RightArrowCliked { get; set; }
		public Command LeftArrowCliked { get; set; }
		/// <summary>
		/// Pushes the new facility list before removing the page that was on top. The stack is
		/// never emptied during the swap, and Back then skips this proposal page. On a service
		/// error the page stays and the error is shown.
		/// </summary>
		public async void RifiutaPrimaDisponibilitaMethod()
		{
			IsBusy = true;
			var response = await Services.Connessioni.ListaStruttureOfferte().ConfigureAwait(true);

			if (string.IsNullOrWhiteSpace(response.errore))
			{
				ListaStrutturePropostePridaNex listaStrutturaPage = new ListaStrutturePropostePridaNex();
				ListaStrutturePropostePridaNexViewModel listaStruttureView = new ListaStrutturePropostePridaNexViewModel(response.data);

				listaStrutturaPage.BindingContext = listaStruttureView;
				var actualPage = Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 1];
				await Application.Current.MainPage.Navigation.PushAsync(listaStrutturaPage).ConfigureAwait(true);
				Application.Current.MainPage.Navigation.RemovePage(actualPage);
			}
			else
			{
				await DisplayAlertStatic.DisplayAllertMessage(response.errore).ConfigureAwait(true);
			}

			IsBusy = false;
		}
		/// <summary>
		/// Works on the first shown proposal only, sending its idSubAmbulatorio, and does nothing
		/// when none are shown. The confirm stack is hidden during the call and shown again on an
		/// error or exception. On success response becomes null, the arrows are hidden and the
		/// title changes, so the effective offer replaces the paged groups.
		/// </summary>
		public async void ConfermaPropostaMethod()
		{
			IsBusy = true;
			try
			{
				if (ProposteDisponibili != null && ProposteDisponibili.Count > 0)
				{
					IsVisibleStackPropostaConferma = false;
					IsBusy = true;
					var response = await Services.Connessioni.disponibilitaEffettivaPridaNex(ProposteDisponibili[0].idSubAmbulatorio).ConfigureAwait(true);

					if (string.IsNullOrWhiteSpace(response.errore))
					{
						IsVisibleStackProssimaDisp = true;
						ControlloPrestazioni(response.data);
						this.response = null;
						IsVisibleMorePrest = false;
						IsVisibleOnePrest = true;
						LeftArrow = false;
						RightArrow = false;
						TitoloPagina = "Offerta Effettiva";
					}
					else
					{
						IsVisibleStackPropostaConferma = true;
						await DisplayAlertStatic.DisplayAllertMessage(response.errore).ConfigureAwait(true);
					}
					IsBusy = false;
				}
			}
			catch (Exception ex)
			{
				IsVisibleStackPropostaConferma = true;
				await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "ConfermaPropostaMethod asl").ConfigureAwait(true);
				IsBusy = false;
			}
			IsBusy = false;
		}
		/// <summary>
		/// Example: with CountPrest 3 and IndexPrest 2, the index becomes 3, RightArrow is hidden
		/// and response[2] is shown. At the last group the index stays unchanged.
		/// </summary>
		public async void RightArrowMethod()
		{
			LeftArrow = true;
			if (IndexPrest + 1 <= CountPrest)
			{
				IndexPrest++;
				if (IndexPrest == CountPrest)
				{
					RightArrow = false;
				}
				ControlloPrestazioni(response[IndexPrest - 1]);
			}
		}
		/// <summary>
		/// Mirrors RightArrowMethod: from IndexPrest 2 it moves to 1, hides LeftArrow and shows
		/// response[0]. At 1 nothing moves, and the parameter is never read.
		/// </summary>
		public async void LeftArrowMethod(object appuntamentoSelezionato)
		{
			RightArrow = true;
			if (IndexPrest - 1 > 0)
			{
				IndexPrest--;
				if (IndexPrest == 1)
				{
					LeftArrow = false;
				}
				ControlloPrestazioni(response[IndexPrest - 1]);
			}
		}

		/// <summary>
		/// A non-empty list becomes the shown proposals. An empty one shows a message and makes a
		/// new home page the root, which leaves the booking flow. Callers do not await it and
		/// continue immediately.
		/// </summary>
		protected async void ControlloPrestazioni(List<ListaPropostePridaNex> response)
		{
			if (response.Count > 0)
			{
				ProposteDisponibili = response;
			}
			else
			{
				await DisplayAlertStatic.DisplayAllertMessage("Nessuna prestazione disponibile").ConfigureAwait(true);
				Application.Current.MainPage = new NavigationPage(new HomePageTabbed());
			}
		}
		public async void ProssimaDisponibilitaMetod(object obj)
		{
			try
			{
				IsBusy = true;
				// Passes an empty string where ProssimaDataMetod passes the chosen date.
				var response = await Services.Connessioni.ProssimaDisponibilitaPridaNex("").ConfigureAwait(true);
				if (string.IsNullOrWhiteSpace(response.errore))
				{
					ControlloPrestazioni(response.data);
					IsBusy = false;
				}
				else
				{
					await DisplayAlertStatic.DisplayAllertMessage(response.errore).ConfigureAwait(true);
				}

				IsBusy = false;
			}
			catch (Exception ex)
			{
				await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Prossima Disponibilita method").ConfigureAwait(true);
				IsBusy = false;
			}
		}

		public async void ProssimaDataMetod(object dataSelezionata)
		{
			try
			{
				if (dataSelezionata != null)
				{					
					IsBusy = true;
					// The picker's new value holds three columns, joined in reverse order, so
					// columns a, b, c give "c/b/a". That text is both shown through Data and sent
					// to the service.
					var data = (dataSelezionata as Syncfusion.SfPicker.XForms.SelectionChangedEventArgs).NewValue as ObservableCollection<object>;
					Data = data[2]?.ToString() + "/" + data[1]?.ToString() + "/" + data[0]?.ToString();
					var response = await Services.Connessioni.ProssimaDisponibilitaPridaNex(Data).ConfigureAwait(true);
					if (string.IsNullOrWhiteSpace(response.errore))
					{

						ControlloPrestazioni(response.data);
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
				await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Prossima Data method").ConfigureAwait(true);

				IsBusy = false;
			}
		}
	}
}
