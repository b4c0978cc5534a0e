/*
 * Drives the payment-history screen. It loads contacts from the static DatiContatti store, fetches
 * the selected contact's payments through Connessioni.ListaPagamenti with true as the second
 * argument, and asks for a receipt when an item is tapped. If contacts exist, the picker is shown
 * first; if not, the main user is selected and loaded at once. After each load, the first item
 * decides whether the acceptance-date column is visible, and StoricoPagamentiPage is called
 * directly to toggle its empty-list view. Error messages are posted to the main thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.StaticClass;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.Views.Pagamenti;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;

namespace AlleLin.ViewModels.Pagamenti
{
    public class StoricoPagamentiViewModel : BaseViewModel
    {
        private bool _isBusy;
        private bool _isVisibleSelezionatoContatto;
        private StoricoPagamentiPage pagamentiPage;
        /// <summary>
        /// Starts true, so the acceptance date is shown until a load decides otherwise.
        /// </summary>
        private bool _isVisibleDataAccettazione = true;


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
        /// Bound to the acceptance-date column; RicezioneAppuntamenti sets it from the first item
        /// returned.
        /// </summary>
        public bool IsVisibleDataAccettazione
        {
            get
            {
                return _isVisibleDataAccettazione;
            }
            set
            {
                _isVisibleDataAccettazione = value;
                NotifyPropertyChanged("IsVisibleDataAccettazione");
            }
        }




        /// <summary>
        /// Contact loading starts before the commands are created; RicezioneContattiAsync is async
        /// void and is not awaited here.
        /// </summary>
        public StoricoPagamentiViewModel(StoricoPagamentiPage pagamentiPage)
        {
            this.pagamentiPage = pagamentiPage;
            RicezioneContattiAsync();

            this.SelezionaContattoAppuntamento = new Command(GuardaAppPagati);
            this.SelezionaCedolinoDaScaricare = new Command(CedolinoMethod);
        }


        public Command SelezionaContattoAppuntamento { get; set; }

        public Command SelezionaCedolinoDaScaricare { get; set; }


        /// <summary>
        /// metodo per la stampa della ricevuta di un pagamento
        /// </summary>
        public async void CedolinoMethod(object appuntamentoScelto)
        {

            try
            {


                ResponsePagamenti appScelto;

                // A parameter that is not a ResponsePagamenti becomes null here and is passed to
                // the server call as it is.
                appScelto = appuntamentoScelto as ResponsePagamenti;

                IsBusy = true;

                // StampaRicevutaPagamento answers with a Response<bool>; only its errore text is
                // checked here.
                Response<bool> LinkUrl = await Connessioni.StampaRicevutaPagamento(ContattoSelezionato, appScelto).ConfigureAwait(true);

                if (string.IsNullOrWhiteSpace(LinkUrl.errore))
                {



                    Device.BeginInvokeOnMainThread(async () =>
                    {
                    });
                }
                else
                {
                    // The alert is posted to the main thread, and IsBusy is cleared without
                    // waiting for the user to close it.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(LinkUrl.errore, true).ConfigureAwait(true);
                    });


                }
                IsBusy = false;
            }

            catch (Exception ex)
            {
                // Any exception is shown, tagged with the method name, and IsBusy is cleared.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "CedolinoMethod", true).ConfigureAwait(true);
                IsBusy = false;
            }

        }

        /// <summary>
        /// Metodo per mette visibile o meno il bottone dei contatti 
        /// </summary>
        /// <param name="utenteSelezionato">la selezione dell'utente nella CollectionView</param>
        public void GuardaAppPagati(object utenteSelezionato)
        {

            if (utenteSelezionato != null)
            {
                // Expects the Syncfusion ItemTappedEventArgs from the contacts list; its ItemData
                // is the tapped DatiUtenza, which is loaded right away.
                ItemTappedEventArgs utenzaItem = utenteSelezionato as ItemTappedEventArgs;
                ContattoSelezionato = utenzaItem.ItemData as DatiUtenza;
                RicezioneAppuntamenti(ContattoSelezionato);
            }
        }

        /// <summary>
        /// metodo che ritorna la lista di tutti i completati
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

                // Same call as the open-payments screen, but with true as the second argument.
                Response<List<ResponsePagamenti>> responseAppuntamenti = await Connessioni.ListaPagamenti(Selezione, true).ConfigureAwait(false);

                if (string.IsNullOrWhiteSpace(responseAppuntamenti.errore))
                {


                    // Only the first item decides: if its dataAccettazione is blank, the column is
                    // hidden for the whole list, even when later items have a date. An empty
                    // result leaves the previous setting.
                    if (responseAppuntamenti.data.Count != 0)
                    {
                        if (string.IsNullOrWhiteSpace(responseAppuntamenti.data[0].dataAccettazione))
                        {
                            IsVisibleDataAccettazione = false;
                        }
                        else
                        {
                            IsVisibleDataAccettazione = true;
                        }
                    }

                    List<ResponsePagamenti> listaAppuntamenti = responseAppuntamenti.data;
                    RiempimentoListaAppuntamenti(listaAppuntamenti);
                }
                else
                {
                    // After ConfigureAwait(false) this may run off the UI thread, so the alert is
                    // posted to the main thread.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(responseAppuntamenti.errore, true).ConfigureAwait(true);
                    });

                }
                // RiempimentoListaAppuntamenti is async void and not awaited, so this runs as soon
                // as it first awaits.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Exceptions are shown on the main thread with false as the last argument, unlike
                // the payment screens, which pass true.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "RicezioneAppuntamenti", false).ConfigureAwait(true);
                });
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
            // Example: 4 receipts hide the empty view and 0 show it; in both cases the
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
            DatiUtenza _datiUtenzaPrincipale = new DatiUtenza();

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
                // The catch awaits the main-thread call, so the method ends only after the alert
                // has been shown.
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "RicezioneContattiAsync", false).ConfigureAwait(true);
                }).ConfigureAwait(true);
            }


        }
    }
}
