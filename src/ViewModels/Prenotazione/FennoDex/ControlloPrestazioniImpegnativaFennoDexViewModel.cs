/*
 * Checks which prescribed services on a FennoDex referral can be booked and drives the ward-choice
 * step. ControlloErogabilita marks services with several wards for a choice, takes the only ward's
 * idPrestazione for single-ward ones, and removes and reports services without wards. If nothing
 * is left, it pops the page and cancels the pending booking. AggiornaLista rebuilds the list with
 * a chosen ward. Both methods show the search button only when every service has a non-blank
 * idPrestazione. VaiDisponibilitaMethod sends the list to the first-availability search and opens
 * the confirmation page bound to a new ConfermaDisponibilitaFennoDexModelView.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.Prenotazione.FennoDex;
using AlleLin.Models.ResponseConnessioni.FennoDex;
using AlleLin.Models.StruttureResources;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.Views.Home;
using AlleLin.Views.Prenotazione.FennoDex;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Prenotazione.FennoDex
{
    /// <summary>
    /// View model for checking which prescribed services on the referral can be booked at AOU
    /// CyriDex. Services with several wards must have one chosen before the search button
    /// appears.
    /// </summary>
    public class ControlloPrestazioniImpegnativaFennoDexViewModel : BaseViewModel
    {
        /// <summary>
        /// ControlloErogabilita is async void and runs synchronously only until its first await.
        /// The commands below are therefore assigned after the check has started, and possibly
        /// while its alerts are showing.
        /// </summary>
        public ControlloPrestazioniImpegnativaFennoDexViewModel(DatiUtenza contattoSelezionato, ImpegnativaFennoDex impegnativa)
        {
            IsVisibleButtonAvanti = false;
            ContattoSelezionato = contattoSelezionato;
            // The preferred structure name is read from a static shared resource when the view
            // model is built. It is not refreshed afterwards.
            StrutturaPreferita = StruttureResources.strutturaPreferita.nomeStruttura;
            this.impegnativa = impegnativa;
            ControlloErogabilita();
            PrestazioneSelezionataCommand = new Command(SelezionaPrestazioneMethod);
            AnnullaImpegnativa = new Command(AnnullaImpegnativaMethod);
            VaiDisponibilitaCommand = new Command(VaiDisponibilitaMethod);
        }

        /// <summary>
        /// Starts empty. ControlloErogabilita and AggiornaLista replace it as a whole rather than
        /// editing it.
        /// </summary>
        ObservableCollection<PrestazioniCyriDex> _listaPrestazioniErogabili = new ObservableCollection<PrestazioniCyriDex>();
        DatiUtenza _contattoSelezionato = new DatiUtenza();
        private bool _isVisibleMorePrestazioni;
        bool _isBusy;
        bool _isVisibleButtonAvanti;
        string _strutturaPref;
        /// <summary>
        /// ControlloErogabilita edits this referral's prestazioni in place, removing ward-less
        /// services, and then exposes that same collection as ListaPrestazioniErogabili. The
        /// removals are therefore visible to anyone else holding the referral.
        /// </summary>
        ImpegnativaFennoDex impegnativa;
       
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }
        public bool IsVisibleButtonAvanti
        {
            get { return _isVisibleButtonAvanti; }
            set
            {
                _isVisibleButtonAvanti = value;
                NotifyPropertyChanged("IsVisibleButtonAvanti");
            }
        }
        
        public ObservableCollection<PrestazioniCyriDex> ListaPrestazioniErogabili
        {
            get { return _listaPrestazioniErogabili; }
            set
            {
                _listaPrestazioniErogabili = value;
                NotifyPropertyChanged("ListaPrestazioniErogabili");
            }
        }
        public DatiUtenza ContattoSelezionato
        {
            get { return _contattoSelezionato; }
            set
            {
                _contattoSelezionato = value;
                NotifyPropertyChanged("ContattoSelezionato");
            }
        }
        public string StrutturaPreferita
        {
            get { return _strutturaPref; }
            set
            {
                _strutturaPref = value;
                NotifyPropertyChanged("StrutturaPreferita");
            }
        }
        public bool IsVisibleMorePrestazioni
        {
            get { return _isVisibleMorePrestazioni; }
            set
            {
                _isVisibleMorePrestazioni = value;
                NotifyPropertyChanged("IsVisibleMorePrestazioni");
            }
        }
        public Command PrestazioneSelezionataCommand { get; set; }
        public Command AnnullaImpegnativa { get; set; }
        public Command VaiDisponibilitaCommand { get; set; }

        /// <summary>
        /// A declined question does nothing. On success, the whole navigation stack is replaced by
        /// a fresh tabbed home page. On a server error, the page stays open.
        /// </summary>
        public async void AnnullaImpegnativaMethod()
        {
            try
            {
                if (await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.AnnullamentoPrenotazioneDomanda, true).ConfigureAwait(true))
                {
                    IsBusy = true;
                    Response<string> annullaPrenotazione = await Connessioni.annullaPrenotazioneSospesa().ConfigureAwait(true); ;

                    if (string.IsNullOrWhiteSpace(annullaPrenotazione.errore))
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(annullaPrenotazione.data, true).ConfigureAwait(true);
                        
                        Application.Current.MainPage = new NavigationPage(new HomePageTabbed());

                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(annullaPrenotazione.errore, true).ConfigureAwait(true);
                    }
                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {

                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "AnnullaImpegnativaMethod", false).ConfigureAwait(true);
                IsBusy = false;
            }
        }
        /// <summary>
        /// Expects Syncfusion list tap arguments. Only services with more than one ward open the
        /// ward page. Taps on single-ward services, services with null wards, or non-service items
        /// do nothing.
        /// </summary>
        public void SelezionaPrestazioneMethod(object prestazioneSelezionata)
        {
            var item = prestazioneSelezionata as Syncfusion.ListView.XForms.ItemTappedEventArgs;
            PrestazioniCyriDex prestazione = item.ItemData as PrestazioniCyriDex;
            if (prestazione != null)
            {
                if (prestazione.reparti != null)
                {
                    if (prestazione.reparti.Count > 1)
                    {
                        // PushAsync is not awaited. The ward page receives this view model
                        // together with the tapped service.
                        Application.Current.MainPage.Navigation.PushAsync(new ListaPrestazioneORepartiCyriDex(prestazione, this));
                    }
                }
            }
        }

        /// <summary>
        /// First pass: a service with more than one ward gets a blank idPrestazione and a prompt
        /// text as its description. A service with exactly one ward takes that ward's
        /// idPrestazione. A service with zero wards matches neither branch here and is removed by
        /// the next loop.
        /// </summary>
        public async void ControlloErogabilita()
        {
            try
            {
                IsVisibleButtonAvanti = false;

                if (impegnativa.prestazioni.Count > 0)
                {
                    foreach (PrestazioniCyriDex erogabili in impegnativa.prestazioni)
                    {
                        // The alert is awaited once per multi-ward service. Two such services show
                        // it twice in a row.
                        if (erogabili.reparti.Count > 1)
                        {
                            await DisplayAlertStatic.DisplayAllertMessage(Vocabolario.piu_reparti, true).ConfigureAwait(true);    

                            erogabili.IsVisiblecolor = false;
                            erogabili.IsVisiblecolorDesPrestRed = true;
                            erogabili.desPrestazione = " Clicca per selezionare la prestazione";
                            // The blank id keeps the search button hidden until a ward is chosen
                            // and AggiornaLista writes a real idPrestazione.
                            erogabili.idPrestazione = "";
                            erogabili.IsVisibleMessaggioClick = true;


                        }
                        else if (erogabili.reparti.Count != 0)
                        {
                            
                            //Si andrà a prendere solo un reparto 
                            erogabili.idPrestazione = erogabili.reparti[0].idPrestazione;
                        }
                        
                    }
                    // Collects the descriptions of removed services, each preceded by a space, so
                    // one alert can list them all.
                    string cosaNonErogabile = string.Empty;
                    bool flag = false;
                    //RIMUOVE SE NON CI SONO REPARTI

                    for (int i = 0; i < impegnativa.prestazioni.Count; i++)
                    {
                        // RemoveAt shifts later items down, so i-- checks the same index again.
                        // With ward counts [0,0,2], both zero-ward services are removed and [2]
                        // remains. Without i--, the second zero would be skipped.
                        if (impegnativa.prestazioni[i].reparti.Count == 0)
                        {
                            cosaNonErogabile = cosaNonErogabile + " " + impegnativa.prestazioni[i].desPrestazione;
                            impegnativa.prestazioni.RemoveAt(i);
                            i--;
                            flag = true;
                        }
                    }

                    if (flag)
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(Vocabolario.PrestazioniNonDisponibiliParziale + " " + cosaNonErogabile, true).ConfigureAwait(true);
                    }

                    // Nothing bookable remains, so the page is popped and the pending booking
                    // cancelled. Only a successful cancellation shows a message. The return skips
                    // the assignment to ListaPrestazioniErogabili.
                    if (impegnativa.prestazioni.Count == 0)
                    {
                        await Application.Current.MainPage.Navigation.PopAsync().ConfigureAwait(true);
                        Response<string> annullaPrenotazione = await Connessioni.annullaPrenotazioneSospesa().ConfigureAwait(true);
                        if (string.IsNullOrWhiteSpace(annullaPrenotazione.errore))
                        {
                            await DisplayAlertStatic.DisplayAllertMessage(annullaPrenotazione.data, false).ConfigureAwait(true);
                        }
                        return;
                    }

                    //IL CONTROLLO IN OGNI CASO è FIN QUA MENTRE
                    //QUI DI SEGUITO è RIPETUTO AI CAMBIAMENTI
                    //DI REPARTO MA SE CI SONO BUG SI PUOI SCAMBIARE

                    int contaPrestazioniOk = 0;

                    // Counts services with a usable id. For three services where one still awaits
                    // a ward choice, the count is 2, which differs from 3, so the button stays
                    // hidden.
                    for (int i = 0; i < impegnativa.prestazioni.Count; i++)
                    {
                        if(!string.IsNullOrWhiteSpace(impegnativa.prestazioni[i].idPrestazione))
                        {
                            contaPrestazioniOk++;
                        }
                    }

                    if(contaPrestazioniOk == impegnativa.prestazioni.Count)
                    {
                        //Mostro button ricerca dispo
                        IsVisibleButtonAvanti = true;

                    }
                    else
                    {
                        //NASCONDO BUTTON 
                        IsVisibleButtonAvanti = false;
                    }
                }
                else
                {

                    //Nel caso si carichi solo un evento ma non è erogabile
                    await DisplayAlertStatic.DisplayAllertMessage(Vocabolario.PrestazioniNonPrenotabiliTramiteApp, true).ConfigureAwait(true);
                    // This is the branch for a referral with no services at all. After popping and
                    // cancelling, it still falls through to the assignment below with the empty
                    // collection.
                    await Application.Current.MainPage.Navigation.PopAsync().ConfigureAwait(true);
                    Response<string> annullaPrenotazione = await Connessioni.annullaPrenotazioneSospesa().ConfigureAwait(true); 
                    if (string.IsNullOrWhiteSpace(annullaPrenotazione.errore))
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(annullaPrenotazione.data, false).ConfigureAwait(true);
                    }

                }
                // Exposes the referral's own collection instance, not a copy.
                ListaPrestazioniErogabili = impegnativa.prestazioni;
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "ControlloErogabilita", true).ConfigureAwait(true);
            }
        }
        
        /// <summary>
        /// Builds a new list, leaving the existing one untouched. Items whose codCatalogo and
        /// codNazionale both match the chosen service are replaced by a new object. That object
        /// keeps the referral fields of the chosen service and takes its description, catalogue
        /// code and idPrestazione from the ward. Every other item is carried over as the same
        /// instance.
        /// </summary>
        public void AggiornaLista(RepartiCyriDex repartoSelezionato, PrestazioniCyriDex prestazioneSelezionata)
        {
            ObservableCollection<PrestazioniCyriDex> listaNonSelezionabii = new ObservableCollection<PrestazioniCyriDex>();
            
            //Ciclo tutto e cambio reparto e prestazione di quella selezionata
            for (int i = 0; i < ListaPrestazioniErogabili.Count; i++)
            {
                PrestazioniCyriDex prestNonPresente = new PrestazioniCyriDex();
                if(ListaPrestazioniErogabili[i].codCatalogo == prestazioneSelezionata.codCatalogo && ListaPrestazioniErogabili[i].codNazionale == prestazioneSelezionata.codNazionale)
                {
                    prestNonPresente.idPrescrizione = prestazioneSelezionata.idPrescrizione;
                    prestNonPresente.desPrestazione = repartoSelezionato.descrizionePrestazione;
                    // The catalogue code becomes the ward's code. A later choice for this item
                    // matches on that new code, provided the tapped item passed in is this rebuilt
                    // object.
                    prestNonPresente.codCatalogo = repartoSelezionato.codicePrestazione;
                    prestNonPresente.codNazionale = prestazioneSelezionata.codNazionale;
                    prestNonPresente.idPrestazione = repartoSelezionato.idPrestazione;
                    prestNonPresente.codiceSsnPrestazione = prestazioneSelezionata.codiceSsnPrestazione;
                    prestNonPresente.codiceBranca = prestazioneSelezionata.codiceBranca;
                    prestNonPresente.convenzione = prestazioneSelezionata.convenzione;
                    prestNonPresente.IsVisiblecolorDesPrestRed = false;
                    prestNonPresente.IsVisiblecolor = true;
                    prestNonPresente.IsVisibleMessaggioClick = true;
                    // Keeping the ward list lets the item still be tapped to pick a different
                    // ward.
                    prestNonPresente.reparti = prestazioneSelezionata.reparti;

                }
                else
                {
                    prestNonPresente = ListaPrestazioniErogabili[i];
                }
                listaNonSelezionabii.Add(prestNonPresente);
            }
            // Setting null first raises a change with no list, so the bound view drops its items
            // before the new collection arrives.
            ListaPrestazioniErogabili = null;
            ListaPrestazioniErogabili = listaNonSelezionabii;
            //Logica per la visualizzazione del button

            int contaPrestazioniOk = 0;

            // Applies the same rule as ControlloErogabilita: the button shows only when the
            // non-blank idPrestazione count equals the list size.
            for (int i = 0; i < ListaPrestazioniErogabili.Count; i++)
            {
                if (!string.IsNullOrWhiteSpace(ListaPrestazioniErogabili[i].idPrestazione))
                {
                    contaPrestazioniOk++;
                }
            }

            if (contaPrestazioniOk == ListaPrestazioniErogabili.Count)
            {
                //Mostro button ricerca dispo
                IsVisibleButtonAvanti = true;
                
            }
            else
            {
                //NASCONDO BUTTON 
                IsVisibleButtonAvanti = false;
            }
            
        }
        /// <summary>
        /// There is no try/catch here. IsBusy is raised first and reset on both outcomes.
        /// </summary>
        public async void VaiDisponibilitaMethod()
        {
            IsBusy = true;
           

            List<PrestazioniCyriDex> listaCloneCyriDex = new List<PrestazioniCyriDex>();
            //Clone delle  prestazioni per non instaurare legame tra le 2
            foreach (PrestazioniCyriDex p in ListaPrestazioniErogabili)
            {
                // The new list holds the same service objects. Only the list itself is separate
                // from ListaPrestazioniErogabili.
                listaCloneCyriDex.Add(p);
            }

            Response<List<ResponsePrimaDisponibilitaFennoDex>> resp = await Connessioni.RicercaPimaDisponibilitaFennoDex(listaCloneCyriDex).ConfigureAwait(true);
            if (string.IsNullOrWhiteSpace(resp.errore))
            {

                        // Page creation and navigation are posted to the main thread. The IsBusy
                        // reset just after runs before that posted work, so the flag is cleared
                        // before the push finishes.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            //Passaggio dati
                            ConfermaDisponibilitaFennoDexModelView viewmodelConfermaDisponibilità = new ConfermaDisponibilitaFennoDexModelView(resp.data);
                            //Creazione di pagina con i dati
                            ConfermaDisponibilitaCyriDex pagComparazioneCF = new ConfermaDisponibilitaCyriDex();
                            //Bind dati della pag con i dati proveienti da UI
                            pagComparazioneCF.BindingContext = viewmodelConfermaDisponibilità;
                            //Spotamento su nuova pagina
                            await Application.Current.MainPage.Navigation.PushAsync(pagComparazioneCF).ConfigureAwait(true);
                            IsBusy = false;
                        });
                IsBusy = false;

            }
            else
            {
                // On a server error, the user stays on this page with the error shown.
                await DisplayAlertStatic.DisplayAllertMessage(resp.errore, true).ConfigureAwait(true);
                IsBusy = false;
            }



        }

    }
}
