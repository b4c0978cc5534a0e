/*
 * Base view model for the appointment screens, holding the state they bind to: flags that show or
 * hide parts of the page, a busy flag, the contact list and the selected contact. Each setter
 * raises a change notification under its property's name, so bound views refresh. The command
 * properties start unset in this class. The contact list is filled from a shared static source,
 * sorted by surname. The selected contact is what the operator-change page receives.
 */
using AlleLin.Models.StaticClass;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.Views.Appuntamenti;
using AlleLin.Views.CambioIdOperatore;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Appuntamenti
{
	public class AppuntamentiViewModelBase:BaseViewModel
	{

		protected bool _isVisibleNote;
		protected bool _isVisibleCambioOp;
	
		protected bool _isVisibleListaApp;
		protected bool _isVisibleStackSup;
		protected bool _isBusy;


		protected ObservableCollection<DatiUtenza> _listaContatti = new ObservableCollection<DatiUtenza>();

		/// <summary>
		/// Starts true, while the other visibility flags start false.
		/// </summary>
		protected bool _isVisibleSelezionatoContatto=true;
		/// <summary>
		/// Starts as an empty object, so ContattoSelezionato is not null before any selection.
		/// </summary>
		protected DatiUtenza _contattoSelezionato = new DatiUtenza();

		protected Utenza utenzaSelezionata = new Utenza();

		protected AppuntamentoInDettaglio appInDettaglioPage;

		public AppuntamentiViewModelBase()
		{
		
		}

		public bool IsVisibleCambioOp
		{
			get
			{
				return _isVisibleCambioOp;
			}
			set
			{
				_isVisibleCambioOp = value;
				NotifyPropertyChanged("IsVisibleCambioOp");

			}
		}

		public bool IsVisibleStackSuperiore
		{
			get
			{
				return _isVisibleStackSup;
			}
			set
			{
				_isVisibleStackSup = value;
				NotifyPropertyChanged("IsVisibleStackSuperiore");
			}
		}

		public bool IsVisibleBackSelezionatoContatto
		{
			get
			{
				return _isVisibleSelezionatoContatto;
			}
			set
			{
				_isVisibleSelezionatoContatto = value;
				// The notified name is the property name, not the field name, because bindings
				// match on the property name.
				NotifyPropertyChanged("IsVisibleBackSelezionatoContatto");
			}
		}

		public bool IsVisibleListaApp
		{
			get
			{
				return _isVisibleListaApp;
			}
			set
			{
				_isVisibleListaApp = value;
				NotifyPropertyChanged("IsVisibleListaApp");
			}
		}

		public bool IsVisibleNote
		{
			get
			{
				return _isVisibleNote;
			}
			set
			{
				_isVisibleNote = value;
				NotifyPropertyChanged("IsVisibleNote");
			}
		}
	

		public ObservableCollection<DatiUtenza> ListaContatti
		{
			get
			{
				return _listaContatti;
			}
			set
			{
				_listaContatti = value;
				NotifyPropertyChanged("ListaContatti");
			}
		}

		public DatiUtenza ContattoSelezionato
		{
			get
			{
				return _contattoSelezionato;
			}
			set
			{
				_contattoSelezionato = value;
				NotifyPropertyChanged("ContattoSelezionato");
			}
		}
		public bool IsBusy
		{
			get
			{
				return _isBusy;
			}
			set
			{
				_isBusy = value;
				NotifyPropertyChanged("IsBusy");
			}
		}


		public Command AggiungiAlCalendarioCommand { get; set; }

		public Command SelezionaContattoAppuntamento { get; set; }
		public Command VisualizzaDettagliAppuntamento { get; set; }

		public Command ScaricaCedolino { get; set; }
		public Command eliminaAppuntamento { get; set; }
		public Command CambioOperatoreCommand { get; set; }
	

		/// <summary>
		/// Builds the page with a view model made from the current ContattoSelezionato, then pushes
		/// it onto the main page's navigation stack.
		/// </summary>
		public async void CambioOperatoreMetod()
		{
			var cambiaId = new CambioIdOperatorePage();
			var model = new ViewModels.CambioIdOperatore.CambioIdOperatoreViewModel(ContattoSelezionato);
			cambiaId.BindingContext = model;
			await Application.Current.MainPage.Navigation.PushAsync(cambiaId).ConfigureAwait(true);
		}

		public async Task RiempiListaContatti()
		{
			try
			{
				// The field first points at the shared list, then the property gets a new sorted
				// copy, e.g. Rossi, Bianchi becomes Bianchi, Rossi, and the shared list keeps its
				// order.
				_listaContatti = DatiContatti.ListaContattiUtentePrincipale;
				ListaContatti = new ObservableCollection<DatiUtenza>(_listaContatti.OrderBy(x => x.cognome).ToList());
			}
			catch (Exception ex)
			{
				// The error is shown in an alert instead of being rethrown, so a caller awaiting
				// this task sees it complete normally.
				await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "RicezioneContatti - WebHospital", false).ConfigureAwait(true);

			}
		}
	}
}
