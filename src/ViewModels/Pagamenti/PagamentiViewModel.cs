/*
 * Drives the open-payments screen. It loads contacts from the static DatiContatti store, fetches
 * the selected contact's payments through Connessioni.ListaPagamenti, and starts the payment of a
 * tapped item. If contacts exist, the picker is shown first; if not, the main user is selected and
 * loaded at once. Paying asks for confirmation and gets a link from InizializzaPagamento.
 * Depending on the preferred structure, the link opens in the system browser or in an in-app page.
 * IsBusy brackets each server call, and PagamentiPage is called directly to toggle its empty-list
 * view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.BooleanDiControllo;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.StaticClass;
using AlleLin.Models.StruttureResources;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.ViewModels.CambioIdOperatore;
using AlleLin.Views.CambioIdOperatore;
using AlleLin.Views.Pagamenti;
using Syncfusion.ListView.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;

namespace AlleLin.ViewModels.Pagamenti
{
    public class PagamentiViewModel : BaseViewModel
    {
        private bool _isBusy;
        private bool _isVisibleSelezionatoContatto;
        /// <summary>
        /// Page that owns this view model; its empty-list methods are called directly by the
        /// loading methods.
        /// </summary>
        private PagamentiPage pagamentiPage;
        private bool _isVisibleCambioOp;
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

        //  Oggetto di tutti i contatti
        ObservableCollection<DatiUtenza> _listaContatti = new ObservableCollection<DatiUtenza>();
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

        //  Oggetto che mostra il contatto selezionato.
        DatiUtenza _contattoSelezionato = new DatiUtenza();
        /// <summary>
        /// Contact whose payments are shown; it is passed to every Connessioni call and to the
        /// change-operator page.
        /// </summary>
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

        private Utenza utenzaSelezionata = new Utenza();


        //  Lista di tutte le impegnative del contatto.
        List<ResponsePagamenti> _listaImpegnative = new List<ResponsePagamenti>();
        /// <summary>
        /// Replaced, not mutated, on each load, so bindings see the new list through the change
        /// notification.
        /// </summary>
        public List<ResponsePagamenti> ListaImpegnativa
        {
            get
            {
                return _listaImpegnative;
            }
            set
            {
                _listaImpegnative = value;
                NotifyPropertyChanged("ListaImpegnativa");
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

        /// <summary>
        /// True while the user must still pick a contact: set when contacts exist, and cleared once
        /// a list has loaded.
        /// </summary>
        public bool IsVisibleBackSelezionatoContatto
        {
            get
            {
                return _isVisibleSelezionatoContatto;
            }
            set
            {
                _isVisibleSelezionatoContatto = value;
                NotifyPropertyChanged("IsVisibleBackSelezionatoContatto");
            }
        }

        /// <summary>
        /// GuardaAppDaPagare compares the tapped contact with this field, using ==, to decide the
        /// change-operator button.
        /// </summary>
        private DatiUtenza utenzaPrincipale = new DatiUtenza();


        /// <summary>
        /// Contact loading starts before the commands are created; RicezioneContattiAsync is async
        /// void, so the constructor does not wait for it.
        /// </summary>
        public PagamentiViewModel(PagamentiPage pagamentiPage)
        {
            this.pagamentiPage = pagamentiPage;
            RicezioneContattiAsync();

            this.SelezionaContattoAppuntamento = new Command(GuardaAppDaPagare);
            this.SelezionaAppuntamentoDaPagare = new Command(PagamentoMethod);
            this.CambioOperatoreCommand = new Command(CambioOperatoreMetod);
        }

        public Command SelezionaContattoAppuntamento { get; set; }

        public Command SelezionaAppuntamentoDaPagare { get; set; }

        public Command CambioOperatoreCommand { get; set; }

        /// <summary>
        /// Pushes the change-operator page for the selected contact, with a new view model built
        /// from that contact as its BindingContext.
        /// </summary>
        public async void CambioOperatoreMetod()
        {
            CambioIdOperatorePage cambioIdOperatorePage = new CambioIdOperatorePage();

            CambioIdOperatoreViewModel cambioIdOperatoreViewModel = new CambioIdOperatoreViewModel(ContattoSelezionato);

            cambioIdOperatorePage.BindingContext = cambioIdOperatoreViewModel;

            await Application.Current.MainPage.Navigation.PushAsync(cambioIdOperatorePage).ConfigureAwait(true);
        }

        /// <summary>
        /// metodo per il pagamento di un appuntamento
        /// </summary>
        public async void PagamentoMethod(object appuntamentoScelto)
        {
            // IsBusy is set before the cast, so each branch below has to clear it.
            IsBusy = true;
            ResponsePagamenti appScelto = appuntamentoScelto as ResponsePagamenti;

            // Only a ResponsePagamenti parameter starts a payment; any other value, including
            // null, only resets IsBusy.
            if (appScelto != null)
            {

                // The dialog, the request and the navigation run in a main-thread callback, so
                // this method returns before the user answers.
                Device.BeginInvokeOnMainThread(async () =>
                {
                  try
                  {
                    if (await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.messaggioPrePagamento, true).ConfigureAwait(true))
                    {
                        // InizializzaPagamento returns the payment link in data, or an error text
                        // in errore.
                        Response<string> LinkUrl = await Connessioni.InizializzaPagamento(ContattoSelezionato, appScelto).ConfigureAwait(true);

                        if (string.IsNullOrWhiteSpace(LinkUrl.errore))
                        {

                            // For every preferred structure except the one with this code, the
                            // link opens in the system browser and this page is popped. For that
                            // one structure, the link is loaded in a pushed webviewBelvaDor page
                            // instead.
                            if (StruttureResources.strutturaPreferita.codStruttura != "150906")
                            {
                                await Browser.OpenAsync(new Uri(LinkUrl.data), BrowserLaunchMode.SystemPreferred).ConfigureAwait(true);


                                await Application.Current.MainPage.Navigation.PopAsync().ConfigureAwait(true);

                            }
                            else
                            {
                                await Application.Current.MainPage.Navigation.PushAsync(new webviewBelvaDor(LinkUrl.data)).ConfigureAwait(true);
                            }
                            IsBusy = false;
                        }
                        else
                        {
                            await DisplayAlertStatic.DisplayAllertMessage(LinkUrl.errore, true).ConfigureAwait(true);
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        IsBusy = false;
                    }
                  }
                  catch (Exception exc)
                  {
                    IsBusy = false;
                    await DisplayAlertStatic.DisplayAllertCatch(exc.Message, "PagamentoMethod - Pagamenti", true).ConfigureAwait(true);
                  }
                });
            }
            else
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Metodo per mette visibile o meno il bottone dei contatti 
        /// </summary>
        /// <param name="utenteSelezionato">la selezione dell'utente nella CollectionView</param>
        public void GuardaAppDaPagare(object utenteSelezionato)
        {

            if (utenteSelezionato != null)
            {
                // Expects the Syncfusion ItemTappedEventArgs from the contacts list; its ItemData
                // is the tapped DatiUtenza.
                ItemTappedEventArgs utenzaItem = utenteSelezionato as ItemTappedEventArgs;
                ContattoSelezionato = utenzaItem.ItemData as DatiUtenza;

                // The button is hidden when the tapped contact equals utenzaPrincipale or the
                // feature flag is off; otherwise it is shown.
                if (ContattoSelezionato == utenzaPrincipale)
                {
                    IsVisibleCambioOp = false;
                }

                else if (!IsEnableServizi.cambioOperatoreIsEnable)
                {
                    IsVisibleCambioOp = false;
                }
                else
                {
                    IsVisibleCambioOp = true;
                }
                RicezioneAppuntamenti(ContattoSelezionato);
            }
        }

        /// <summary>
        /// metodo che carica la lista dei pagamenti del contatto selezionato
        /// </summary>
        /// <param name="Selezione">il contatto selezionato</param>
        public async void RicezioneAppuntamenti(DatiUtenza Selezione)
        {

            try
            {

                utenzaSelezionata = Selezione;
                IsBusy = true;

                // Hides any earlier empty-list view before the new request.
                pagamentiPage.rimuoviVisualizzaNoItem();

                // The false argument is what separates this call from the history screen, which
                // passes true to the same method.
                Response<List<ResponsePagamenti>> responseAppuntamenti = await Connessioni.ListaPagamenti(Selezione, false).ConfigureAwait(false);

                if (string.IsNullOrWhiteSpace(responseAppuntamenti.errore))
                {
                    List<ResponsePagamenti> listaAppuntamenti = responseAppuntamenti.data;
                    RiempimentoListaAppuntamenti(listaAppuntamenti);
                }
                else
                {
                    await DisplayAlertStatic.DisplayAllertMessage(responseAppuntamenti.errore, true).ConfigureAwait(true);
                }
                // RiempimentoListaAppuntamenti is async void and not awaited, so this runs as soon
                // as it first awaits.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Any exception thrown while loading is shown, tagged with the method name, and
                // IsBusy is cleared.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "RicezioneAppuntamenti - Pagamenti", true).ConfigureAwait(true);
                IsBusy = false;
            }

        }

        /// <summary>
        /// Metodo che interrompe il loading e riempie la ListaAppuntamenti
        /// </summary>
        /// <param name="listaAppuntamenti">Lista degli appuntamenti in arrivo dal server</param>
        public async void RiempimentoListaAppuntamenti(List<ResponsePagamenti> listaAppuntamenti)
        {

            // Assigned before the count check, so an empty result also clears the previous list on
            // screen.
            ListaImpegnativa = listaAppuntamenti;
            // Example: 3 items hide the empty view and 0 items show it; in both cases the
            // contact-picker flag ends false.
            if (listaAppuntamenti.Count != 0)
            {
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    pagamentiPage.rimuoviVisualizzaNoItem();

                    if (ListaImpegnativa.Count == 0)
                    {
                        pagamentiPage.VisualizzaNoItem();
                    }
                    IsBusy = false;

                }).ConfigureAwait(true);
                IsVisibleBackSelezionatoContatto = false;
            }
            else
            {
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    IsVisibleBackSelezionatoContatto = false;
                    pagamentiPage.VisualizzaNoItem();
                }).ConfigureAwait(true);

                IsBusy = false;

            }
        }

        public async void RicezioneContattiAsync()
        {
            try
            {


                // Points the backing field at the shared list without a notification; the sorted
                // copy below is what gets published.
                _listaContatti = DatiContatti.ListaContattiUtentePrincipale;

                // Any entry in DatiContatti.ListaContatti means the user must choose first; none
                // means the main user is selected and loaded at once.
                if (DatiContatti.ListaContatti.Count != 0)
                {
                    IsVisibleBackSelezionatoContatto = true;
                }
                else
                {
                    ContattoSelezionato = DatiContatti.UtenzaPrincipale;
                    RicezioneAppuntamenti(ContattoSelezionato);
                }

                // OrderBy builds a new collection sorted by cognome, leaving the shared list in
                // its order.
                ListaContatti = new ObservableCollection<DatiUtenza>(_listaContatti.OrderBy(x => x.cognome).ToList());
            }

            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "RicezioneContattiAsync - Pagamenti", true).ConfigureAwait(true);
            }


        }
    }
}
