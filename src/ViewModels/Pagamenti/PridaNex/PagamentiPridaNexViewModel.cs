/*
 * Drives a page for paying appointments. The page is built from the main user's contacts, sorted
 * by surname, and tapping a contact fetches that contact's appointments still to pay and hands
 * them to the page. Tapping an appointment asks for confirmation, requests a payment link, opens
 * it in the browser and then pops the page. The page object passed to the constructor is kept so
 * the view model can show or hide its empty-list indicator. IsBusy is raised when a request starts
 * and cleared again on the success, error and exception paths.
 */
using AlleLin.Models;
using AlleLin.Models.BooleanDiControllo;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni.PridaNex;
using AlleLin.Models.StaticClass;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.Views.CambioIdOperatore;
using AlleLin.Views.Pagamenti.PridaNex;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;

namespace AlleLin.ViewModels.Pagamenti.PridaNex
{
    public class PagamentiPridaNexViewModel : BaseViewModel
    {
        private bool _isBusy;
        private bool _isVisibleSelezionatoContatto;
        private bool _isVisibleCambioOp;
        /// <summary>
        /// Set on each contact tap by GuardaAppDaPagare, so it always reflects the contact tapped
        /// last.
        /// </summary>
        public bool IsVisibleCambioOp { get => _isVisibleCambioOp; set { _isVisibleCambioOp = value; NotifyPropertyChanged("IsVisibleCambioOp"); } }
        private ObservableCollection<DatiUtenza> _listaContatti = new ObservableCollection<DatiUtenza>();
        public ObservableCollection<DatiUtenza> ListaContatti { get => _listaContatti; set { _listaContatti = value; NotifyPropertyChanged("ListaContatti"); } }

        /// <summary>
        /// Starts as an empty DatiUtenza, so the commands that read it have an object even before
        /// any contact is tapped.
        /// </summary>
        private DatiUtenza _contattoSelezionato = new DatiUtenza();
        public DatiUtenza ContattoSelezionato { get => _contattoSelezionato; set { _contattoSelezionato = value; NotifyPropertyChanged("ContattoSelezionato"); } }

        Models.Utenze.Utenza utenzaSelezionata = new Models.Utenze.Utenza();

        private List<ResponseAppuntamentiPridaNex> _listaImpegnative = new List<ResponseAppuntamentiPridaNex>();
        /// <summary>
        /// Held as a plain List, so the view only sees a new set of appointments when the whole
        /// list is replaced through this setter; changing the list in place raises no notification.
        /// </summary>
        public List<ResponseAppuntamentiPridaNex> ListaImpegnativa { get => _listaImpegnative; set { _listaImpegnative = value; NotifyPropertyChanged("ListaImpegnativa"); } }

        /// <summary>
        /// Kept so the loading methods can call rimuoviVisualizzaNoItem and VisualizzaNoItem to
        /// toggle the page's empty-list indicator.
        /// </summary>
        PagamentiPagePridaNex pagamentiPage;
        public bool IsBusy { get => _isBusy; set { _isBusy = value; NotifyPropertyChanged("IsBusy"); } }

        /// <summary>
        /// Raised when there are contacts to choose from, and lowered by
        /// RiempimentoListaAppuntamenti once a contact's appointments have been loaded, whether or
        /// not any came back.
        /// </summary>
        public bool IsVisibleBackSelezionatoContatto { get { return _isVisibleSelezionatoContatto; } set { _isVisibleSelezionatoContatto = value; NotifyPropertyChanged("IsVisibleBackSelezionatoContatto"); } }

        public PagamentiPridaNexViewModel(PagamentiPagePridaNex pagamentiPage)
        {
            // Must come before RicezioneContattiAsync, which can reach RicezioneAppuntamenti and
            // its calls on the page before the constructor returns.
            this.pagamentiPage = pagamentiPage;
            // The call is not awaited: it runs synchronously up to its first real await, so with
            // no contacts the appointment request for the main user starts before the commands
            // below are created.
            RicezioneContattiAsync();
            SelezionaContattoAppuntamento = new Command(GuardaAppDaPagare); //click su contatto selezionato
            SelezionaAppuntamentoDaPagare = new Command(PagamentoMethod);//click su appuntamento da pagare
            CambioOperatoreCommand = new Command(CambioOperatoreMetod);
        }

        public Command SelezionaContattoAppuntamento { get; set; }
        public Command SelezionaAppuntamentoDaPagare { get; set; }
        public Command CambioOperatoreCommand { get; set; }

        /// <summary>
        /// Builds the operator-change page with a view model bound to the contact selected at this
        /// moment and pushes it onto the main navigation stack.
        /// </summary>
        public async void CambioOperatoreMetod()
        {
            CambioIdOperatorePage cambiOp = new CambioIdOperatorePage();
            CambioIdOperatore.CambioIdOperatoreViewModel cambioIdOP = new CambioIdOperatore.CambioIdOperatoreViewModel(ContattoSelezionato);
            cambiOp.BindingContext = cambioIdOP;
            await Application.Current.MainPage.Navigation.PushAsync(cambiOp).ConfigureAwait(true);
        }

        /// <summary>
        /// Only a ResponseAppuntamentiPridaNex argument starts a payment; any other value just
        /// clears IsBusy. The work is queued on the main thread, so this method returns before the
        /// payment flow has finished and IsBusy stays raised until that flow ends.
        /// </summary>
        public async void PagamentoMethod(object appuntamentoScelto)
        {
            IsBusy = true;
            if(appuntamentoScelto is ResponseAppuntamentiPridaNex appScelto)
                Device.BeginInvokeOnMainThread(async () =>
                {
                  try
                  {
                    // The payment link is requested only after the user confirms; declining clears
                    // IsBusy and nothing else happens.
                    if (await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.messaggioPrePagamento, true))
                    {
                        // The request carries both the selected contact and the tapped
                        // appointment; an empty or blank errore is taken as success.
                        var apertura = await Connessioni.InizializzaPagamentoPridaNex(ContattoSelezionato, appScelto);
                        if(string.IsNullOrWhiteSpace(apertura.errore))
                        {
                            // new Uri throws if data is not an absolute URI; that lands in the
                            // catch below, which clears IsBusy and shows the error.
                            await Browser.OpenAsync(new Uri(apertura.data));
                            // Removes the payment page after the browser is opened, so returning
                            // to the app does not show the stale list.
                            await Application.Current.MainPage.Navigation.PopAsync();
                            IsBusy = false;
                        }
                        else
                        {
                            await DisplayAlertStatic.DisplayAllertMessage(apertura.errore, true);
                            IsBusy = false;
                        }
                    }
                    else
                        IsBusy = false;
                  }
                  catch (Exception exc)
                  {
                    IsBusy = false;
                    await DisplayAlertStatic.DisplayAllertCatch(exc.Message, "PagamentoMethod - Pagamenti", true);
                  }
                });
            else
                IsBusy = false;
        }

        /// <summary>
        /// The argument is expected to be the Syncfusion ItemTappedEventArgs of the contact list,
        /// and its ItemData becomes the selected contact before that contact's appointments are
        /// loaded.
        /// </summary>
        public void GuardaAppDaPagare(object utenteSelezionato)
        {
            if (utenteSelezionato != null)
            {
                ItemTappedEventArgs itemSelezionato = utenteSelezionato as ItemTappedEventArgs;
                ContattoSelezionato = itemSelezionato.ItemData as DatiUtenza;
                // The operator-change option stays hidden when the tapped contact matches the main
                // user through ConfrontoCodiceFiscale; for any other contact it follows
                // IsEnableServizi.cambioOperatoreIsEnable.
                if (ContattoSelezionato.ConfrontoCodiceFiscale(DatiContatti.UtenzaPrincipale))
                    IsVisibleCambioOp = false;
                else
                {
                    if (!IsEnableServizi.cambioOperatoreIsEnable) // se non occorre il campo idOperatore 
                        IsVisibleCambioOp = false;
                    else
                        IsVisibleCambioOp = true;
                }
                RicezioneAppuntamenti(ContattoSelezionato);
            }
        }



        /// <summary>
        /// The awaits use ConfigureAwait(true), so IsBusy and the filling of the list resume on
        /// the calling main thread. The page changes inside the list filling are also
        /// marshalled.
        /// </summary>
        public async void RicezioneAppuntamenti(DatiUtenza Selezione)
        {
            try
            {
                utenzaSelezionata = Selezione;
                IsBusy = true;
                // Hides the empty-list indicator before the request, so a previous contact's "no
                // items" state is not shown while loading.
                pagamentiPage.rimuoviVisualizzaNoItem();
                // The false argument selects this page's list; the history page calls the same
                // method with true.
                var responseAppuntamenti = await Connessioni.ListaPagamentiPridaNex(Selezione, false).ConfigureAwait(true);
                if (string.IsNullOrWhiteSpace(responseAppuntamenti.errore))
                {
                    List<ResponseAppuntamentiPridaNex> listaAppuntamenti = responseAppuntamenti.data;
                    RiempimentoListaAppuntamenti(listaAppuntamenti);
                }
                else
                    await DisplayAlertStatic.DisplayAllertMessage(responseAppuntamenti.errore, true).ConfigureAwait(true);
                // Runs as soon as RiempimentoListaAppuntamenti yields at its first await, which
                // can be before its main-thread work has run.
                IsBusy = false;
            }
            catch (Exception exc)
            {
                await DisplayAlertStatic.DisplayAllertCatch(exc.Message, "RicezioneAppuntamenti - Pagamenti", true).ConfigureAwait(true);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Replaces the appointment list, then updates the page on the main thread: for a non-empty
        /// list the empty-list indicator is removed, and for an empty list it is shown. In both
        /// cases the back-to-contacts flag ends up false and IsBusy false.
        /// </summary>
        public async void RiempimentoListaAppuntamenti(List<ResponseAppuntamentiPridaNex> listaAppuntamenti)
        {
            ListaImpegnativa = listaAppuntamenti;
            if (listaAppuntamenti.Count != 0)
            {
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    pagamentiPage.rimuoviVisualizzaNoItem();
                    if (ListaImpegnativa.Count == 0)
                        pagamentiPage.VisualizzaNoItem();
                    IsBusy = false;
                }).ConfigureAwait(true);
                // Set after the main-thread block completes, so the contact selector is hidden
                // only once the page has been updated.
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
        /// Fills the contact list and decides the first step. If DatiContatti.ListaContatti has
        /// entries, the user picks a contact. Otherwise the main user is selected and their
        /// appointments are loaded straight away.
        /// </summary>
        public async void RicezioneContattiAsync()
        {
            try
            {
                // Assigned to the field, not the property, so no change is raised until the sorted
                // copy is published below.
                _listaContatti = DatiContatti.ListaContattiUtentePrincipale;
                if (DatiContatti.ListaContatti.Count != 0)
                    IsVisibleBackSelezionatoContatto = true;
                else
                {
                    ContattoSelezionato = DatiContatti.UtenzaPrincipale;
                    RicezioneAppuntamenti(ContattoSelezionato);
                }
                // Publishes a new collection ordered by cognome; for example, surnames "b" and "a"
                // are listed as "a", "b", and equal surnames keep their original order.
                ListaContatti = new ObservableCollection<DatiUtenza>(_listaContatti.OrderBy(x => x.cognome).ToList());
            }
            catch (Exception exc)
            {
                await DisplayAlertStatic.DisplayAllertCatch(exc.Message, "RicezioneContattiAsync - Pagamenti", true).ConfigureAwait(true);
            }
        }
    }
}
