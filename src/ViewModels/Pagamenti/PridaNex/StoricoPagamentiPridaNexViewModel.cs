/*
 * Drives a page listing a contact's already paid appointments and requesting a payment receipt for
 * one of them. Building the view model loads the main user's contacts sorted by surname; if there
 * are none, the main user's list is fetched straight away. Tapping a contact fetches that
 * contact's paid list, and tapping an entry requests its receipt. The list request resumes off the
 * UI thread, so alerts and page changes are marshalled to the main thread. IsBusy wraps each
 * request.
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
    public class StoricoPagamentiPridaNexViewModel : BaseViewModel
    {
        private bool _isBusy;
        private bool _isVisibleSelezionatoContatto;
        private ObservableCollection<DatiUtenza> _listaContatti = new ObservableCollection<DatiUtenza>();
        /// <summary>
        /// Published as a new sorted collection by RicezioneContattiAsync; the field is also
        /// written directly before that, without notification.
        /// </summary>
        public ObservableCollection<DatiUtenza> ListaContatti { get => _listaContatti; set { _listaContatti = value; NotifyPropertyChanged("ListaContatti"); } }

        private DatiUtenza _contattoSelezionato = new DatiUtenza();
        public DatiUtenza ContattoSelezionato { get => _contattoSelezionato; set { _contattoSelezionato = value; NotifyPropertyChanged("ContattoSelezionato"); } }

        Models.Utenze.Utenza utenzaSelezionata = new Models.Utenze.Utenza();

        private List<ResponseAppuntamentiPridaNex> _listaImpegnative = new List<ResponseAppuntamentiPridaNex>();
        /// <summary>
        /// A plain List, so the view updates only when the whole list is replaced through this
        /// setter.
        /// </summary>
        public List<ResponseAppuntamentiPridaNex> ListaImpegnativa { get => _listaImpegnative; set { _listaImpegnative = value; NotifyPropertyChanged("ListaImpegnativa"); } }

        /// <summary>
        /// Kept so the loading methods can toggle the page's empty-list indicator.
        /// </summary>
        StoricoPagamentiPagePridaNex pagamentiPage;
        public bool IsBusy { get => _isBusy; set { _isBusy = value; NotifyPropertyChanged("IsBusy"); } }

        /// <summary>
        /// Raised when there are contacts to choose from; cleared once a contact's list has been
        /// loaded, empty or not.
        /// </summary>
        public bool IsVisibleBackSelezionatoContatto { get { return _isVisibleSelezionatoContatto; } set { _isVisibleSelezionatoContatto = value; NotifyPropertyChanged("IsVisibleBackSelezionatoContatto"); } }

        public StoricoPagamentiPridaNexViewModel(StoricoPagamentiPagePridaNex pagamentiPage)
        {
            // Assigned before RicezioneContattiAsync, which may call RicezioneAppuntamenti and so
            // reach the page before the constructor returns.
            this.pagamentiPage = pagamentiPage;
            // Not awaited: it runs synchronously until its first real await, so the first list
            // request can start before the commands are created.
            RicezioneContattiAsync();
            SelezionaContattoAppuntamento = new Command(GuardaAppPagati); //click su contatto selezionato
            SelezionaCedolinoDaScaricare = new Command(CedolinoMethod);
        }

        public Command SelezionaContattoAppuntamento { get; set; }
        public Command SelezionaCedolinoDaScaricare { get; set; }

        /// <summary>
        /// Any argument that is not a ResponseAppuntamentiPridaNex reaches the request as null.
        /// IsBusy is cleared as soon as the main-thread work has been queued, not when it has run.
        /// </summary>
        public async void CedolinoMethod(object appuntamentoScelto)
        {
            try
            {
                var appScelto = appuntamentoScelto as ResponseAppuntamentiPridaNex;
                IsBusy = true;
                // The receipt request carries the contact selected at this moment and the tapped
                // entry; a blank errore counts as success.
                var responseAppuntamenti = await Connessioni.StampaRicevutaPagamentoPridaNex(ContattoSelezionato, appScelto);
                if (string.IsNullOrWhiteSpace(responseAppuntamenti.errore))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                    });
                }
                else
                {
                    // The awaited call can resume off the UI thread, so the error alert is queued
                    // on the main thread.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(responseAppuntamenti.errore, true).ConfigureAwait(true);
                    });
                }
                IsBusy = false;
            }
            catch (Exception exc)
            {
                await DisplayAlertStatic.DisplayAllertCatch(exc.Message, "CedolinoMethod", true).ConfigureAwait(true);
                IsBusy = false;
            }
        }


        /// <summary>
        /// Unlike the payment page, a tap here only selects the contact and loads their paid list;
        /// it sets no operator-change visibility.
        /// </summary>
        public void GuardaAppPagati(object utenteSelezionato)
        {
            if (utenteSelezionato != null)
            {
                ItemTappedEventArgs itemSelezionato = utenteSelezionato as ItemTappedEventArgs;
                ContattoSelezionato = itemSelezionato.ItemData as DatiUtenza;
                RicezioneAppuntamenti(ContattoSelezionato);
            }
        }



        /// <summary>
        /// ListaPagamentiPridaNex resumes on a pool thread, so every alert here goes through
        /// BeginInvokeOnMainThread.
        /// </summary>
        public async void RicezioneAppuntamenti(DatiUtenza Selezione)
        {
            try
            {
                utenzaSelezionata = Selezione;
                IsBusy = true;
                // Runs before the first await, while still on the calling thread, so the old
                // empty-list indicator is hidden before loading.
                pagamentiPage.rimuoviVisualizzaNoItem();
                // The true argument selects the paid list; the payment page passes false to the
                // same call.
                var responseAppuntamenti = await Connessioni.ListaPagamentiPridaNex(Selezione, true).ConfigureAwait(false);
                if (string.IsNullOrWhiteSpace(responseAppuntamenti.errore))
                {
                    List<ResponseAppuntamentiPridaNex> listaAppuntamenti = responseAppuntamenti.data;
                    RiempimentoListaAppuntamenti(listaAppuntamenti);
                }
                else
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(responseAppuntamenti.errore, true).ConfigureAwait(true);
                    });

                // Set off the UI thread and possibly before RiempimentoListaAppuntamenti has
                // finished its main-thread block.
                IsBusy = false;
            }
            catch (Exception exc)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The exception message is shown on the main thread because the failure may
                    // occur after the pool-thread resume.
                    await DisplayAlertStatic.DisplayAllertCatch(exc.Message, "RicezioneAppuntamenti", false).ConfigureAwait(true);
                });
                IsBusy = false;
            }
        }



        /// <summary>
        /// Publishes the list, then updates the page on the main thread: the empty-list indicator
        /// is removed for a non-empty list and shown for an empty one. In both cases the
        /// back-to-contacts flag ends false and IsBusy ends false.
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
                // Written to the field directly; the change is raised only when the sorted copy is
                // assigned below.
                _listaContatti = DatiContatti.ListaContattiUtentePrincipale;
                // The branch checks DatiContatti.ListaContatti while the list shown comes from
                // ListaContattiUtentePrincipale; with no entries the main user is selected and
                // loaded at once.
                if (DatiContatti.ListaContatti.Count != 0)
                    IsVisibleBackSelezionatoContatto = true;
                else
                {
                    ContattoSelezionato = DatiContatti.UtenzaPrincipale;
                    RicezioneAppuntamenti(ContattoSelezionato);
                }
                // Orders by cognome; for example, surnames "b" and "a" become "a", "b", and equal
                // surnames keep their relative order.
                ListaContatti = new ObservableCollection<DatiUtenza>(_listaContatti.OrderBy(x => x.cognome).ToList());
            }
            catch (Exception exc)
            {
                // The alert is awaited on the main thread, so the method finishes only after the
                // error has been handed to the UI.
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    await DisplayAlertStatic.DisplayAllertCatch(exc.Message, "RicezioneContattiAsync", false).ConfigureAwait(true);
                }).ConfigureAwait(true);
            }
        }
    }
}
