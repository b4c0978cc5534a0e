/*
 * Drives a payments screen for a chosen contact, using the GPI calls of Connessioni. The
 * constructor reads contacts from the static DatiContatti store. If contacts exist, the contact
 * picker is shown first; if not, the main user is selected and that user's payments load at once.
 * Tapping a contact sets ContattoSelezionato, decides whether the change-operator button is
 * visible and reloads the list. Tapping a payment asks for confirmation, initialises it through
 * InizializzaPagamentoGPI and refills the list with the data returned. IsBusy brackets each server
 * call, and the PagamentiPage is called directly to show or hide its empty-list view.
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
using AlleLin.Models.ResponseConnessioni.GPI;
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

namespace AlleLin.ViewModels.Pagamenti.PagamentiGPI
{
    public class PagamentiGPIViewModel : BaseViewModel
    {
        private bool _isBusy;
        private bool _isVisibleSelezionatoContatto;
        /// <summary>
        /// Page that owns this view model; its rimuoviVisualizzaNoItem and VisualizzaNoItem methods
        /// toggle the empty-list view, and they are called directly from the loading methods.
        /// </summary>
        private PagamentiPage pagamentiPage;
        private bool _isVisibleCambioOp;
        /// <summary>
        /// Bound to the change-operator button; GuardaAppDaPagare sets it each time a contact is
        /// tapped.
        /// </summary>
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
        /// <summary>
        /// RicezioneContattiAsync replaces the whole collection with a copy sorted by cognome, so
        /// the setter's notification is what refreshes the picker.
        /// </summary>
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
        List<ResponsePagamentiGPI> _listaImpegnative = new List<ResponsePagamentiGPI>();
        /// <summary>
        /// Replaced, not mutated, on each load, so bindings pick up the new list through the
        /// property-change notification.
        /// </summary>
        public List<ResponsePagamentiGPI> ListaImpegnativa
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

        /// <summary>
        /// Loading flag bound to the busy indicator; set true before server calls and back to false
        /// when they finish or report an error.
        /// </summary>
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
        /// a payment list has loaded.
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
        /// Contact loading starts before the commands are created; RicezioneContattiAsync is async
        /// void, so the constructor does not wait for it.
        /// </summary>
        public PagamentiGPIViewModel(PagamentiPage pagamentiPage)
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
        /// Builds the change-operator page for the selected contact, gives it its own view model as
        /// BindingContext and pushes it on the main page's navigation stack.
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
            // Busy is shown before the type check, so the non-payment branch below must clear it
            // again.
            IsBusy = true;

            // Only a ResponsePagamentiGPI parameter starts a payment; any other value, including
            // null, just resets IsBusy.
            if (appuntamentoScelto is ResponsePagamentiGPI)
            {

                // The dialog and the server call run in a main-thread callback, so this method
                // returns before the user answers and IsBusy stays true until the callback ends.
                Device.BeginInvokeOnMainThread(async () =>
                {


                    if (await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.messaggioPrePagamento, true).ConfigureAwait(true))
                    {
                        // The GPI initialisation returns an updated payment list rather than a
                        // link, so on success the list on screen is refilled in place.
                        Response<List<ResponsePagamentiGPI>> risposta = await Connessioni.InizializzaPagamentoGPI(ContattoSelezionato, appuntamentoScelto as ResponsePagamentiGPI).ConfigureAwait(true);

                        // An empty or whitespace errore means success; any other text is shown to
                        // the user as it is.
                        if (string.IsNullOrWhiteSpace(risposta.errore))
                        {
                            RiempimentoListaAppuntamenti(risposta.data);
                        }
                        else
                        {
                            await DisplayAlertStatic.DisplayAllertMessage(risposta.errore, true).ConfigureAwait(true);
                        }
                        IsBusy = false;

                    }

                    else
                    {
                        IsBusy = false;
                    }


                }
                );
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

            // Expects the Syncfusion ItemTappedEventArgs raised by the contacts list; its ItemData
            // is the tapped DatiUtenza.
            if (utenteSelezionato != null)
            {
                ItemTappedEventArgs utenzaItem = utenteSelezionato as ItemTappedEventArgs;
                ContattoSelezionato = utenzaItem.ItemData as DatiUtenza;

                // The button stays hidden for the main user, matched by ConfrontoCodiceFiscale,
                // and whenever the feature flag is off. Only another contact with the flag on
                // shows it.
                if (ContattoSelezionato.ConfrontoCodiceFiscale(DatiContatti.UtenzaPrincipale))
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

                // Hides any earlier empty-list view before the new request, so it does not linger
                // while loading.
                pagamentiPage.rimuoviVisualizzaNoItem();

                // After ConfigureAwait(false) the rest may run off the UI thread, which is why
                // RiempimentoListaAppuntamenti wraps its page calls in
                // Device.InvokeOnMainThreadAsync.
                Response<List<ResponsePagamentiGPI>> responseAppuntamenti = await Connessioni.ListaPagamentiGPI(Selezione).ConfigureAwait(false);

                if (string.IsNullOrWhiteSpace(responseAppuntamenti.errore))
                {
                    List<ResponsePagamentiGPI> listaAppuntamenti = responseAppuntamenti.data;
                    RiempimentoListaAppuntamenti(listaAppuntamenti);
                }
                else
                {
                    await DisplayAlertStatic.DisplayAllertMessage(responseAppuntamenti.errore, true).ConfigureAwait(true);
                }
                // RiempimentoListaAppuntamenti is async void and not awaited, so this line runs as
                // soon as that method reaches its first await.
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
        public async void RiempimentoListaAppuntamenti(List<ResponsePagamentiGPI> listaAppuntamenti)
        {

            // The property is assigned before the count check, so an empty result also clears the
            // previous list on screen.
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

        /// <summary>
        /// Metodo per la ricezione dei contatti
        /// </summary>
        public async void RicezioneContattiAsync()
        {

            try
            {

                // Points the backing field at the shared main-user contact list without a
                // notification; the sorted copy built below is what gets published.
                _listaContatti = DatiContatti.ListaContattiUtentePrincipale;

                // The choice uses DatiContatti.ListaContatti: any entry means the user must choose
                // first, none means the main user is selected and loaded straight away.
                if (DatiContatti.ListaContatti.Count != 0)
                {
                    IsVisibleBackSelezionatoContatto = true;
                }
                else
                {
                    ContattoSelezionato = DatiContatti.UtenzaPrincipale;
                    RicezioneAppuntamenti(ContattoSelezionato);
                }

                // OrderBy builds a new collection sorted by cognome, so the shared list itself
                // keeps its order.
                ListaContatti = new ObservableCollection<DatiUtenza>(_listaContatti.OrderBy(x => x.cognome).ToList());
            }

            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "RicezioneContattiAsync - Pagamenti", true).ConfigureAwait(true);
            }


        }
    }
}
