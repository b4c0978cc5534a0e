/*
 * Walks the user through the first proposed appointment for each requested service, with one list
 * of slots per service. The user can confirm the appointment, refuse it, or page between services.
 * The constructor receives all lists at once, keeps a one-based IndexPrest into them and shows the
 * matching list through ControlloPrestazioni; the arrow methods move that index and toggle the
 * arrow flags. Confirming sends the zero-based index to the booking service, while refusing
 * replaces this page with a list of other facilities.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni.Asl;
using AlleLin.Services;
using AlleLin.Views.Prenotazione.Asl;
using AlleLin.Views.Home;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Prenotazione.Asl
{
    public class ConfermaPrimaDisponibilitaAslModelView : TemplateConfermaDisponibilitaAslViewModel
    {
        #region Variables
        protected List<ResponseAppuntamentiPrenotazioneAsl> _esamiDisponibili;
        /// <summary>
        /// One inner list per service; the list at IndexPrest - 1 is the one on screen.
        /// </summary>
        protected List<List<ResponseAppuntamentiPrenotazioneAsl>> response;
        /// <summary>
        /// One-based position of the service on screen, kept between 1 and CountPrest by the arrow
        /// methods.
        /// </summary>
        protected int _indexPrest;
        protected int _countPrest;
        #endregion
        #region Constructor
        public ConfermaPrimaDisponibilitaAslModelView(List<List<ResponseAppuntamentiPrenotazioneAsl>> response = null)
        {
            if (response != null)
            {
                IsVisibleStakRifiutaDisponibilita = true;
                IsVisibleStackProssimaDisp = false;
                this.response = response;
                CountPrest = response.Count;
                IndexPrest = 1;
                CountPrest = response.Count;
                // With several services, the multi-service layout is shown and the view starts at
                // the first service, so only the right arrow is on. With a single service, the
                // simple layout is used and the arrow flags are not touched.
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
                // Shows the first service's slots; if that list is empty, ControlloPrestazioni
                // shows an alert and sends the user to the home page.
                ControlloPrestazioni(response[IndexPrest - 1]);
                RightArrowCliked = new Command(RightArrowMethod);
                LeftArrowCliked = new Command(LeftArrowMethod);
                RifiutaPrimaDisponibilitaCommand = new Command(RifiutaPrimaDisponibilitaMethod);
                ConfermaAppuntamentoCommand = new Command(ConfermaPrimaAppuntamentoMetod);
            }
        }
        #endregion
        #region Properties
        public int CountPrest { get { return _countPrest; } set {
                _countPrest = value;
                NotifyPropertyChanged("CountPrest");
        } }
        public int IndexPrest { get { return _indexPrest; } set
            {
                _indexPrest = value;

                NotifyPropertyChanged("IndexPrest");
            }
        }
        public List<ResponseAppuntamentiPrenotazioneAsl> EsamiDisponibili {
            get { return _esamiDisponibili; }
            set
            {
                _esamiDisponibili = value;
                NotifyPropertyChanged("EsamiDisponibili");
            }
        }
        public DateTime DataCorrente
        {
            get { return _dataCorrente; }
            set
            {
                _dataCorrente = value;
                NotifyPropertyChanged("DataCorrente");
            }
        }
        #endregion
        #region Commands
        public Command RifiutaPrimaDisponibilitaCommand { get; set; }
        public Command RightArrowCliked { get; set; }
        public Command LeftArrowCliked { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Fetches the facilities that can offer the services and opens them in a new page; on a
        /// service error it shows the message and stays here.
        /// </summary>
        public async void RifiutaPrimaDisponibilitaMethod()
        {
            IsBusy = true;
            var response = await Connessioni.RicercaStruttureErogatriciAsl().ConfigureAwait(true);
            if (string.IsNullOrWhiteSpace(response.errore))
            {
                var page = new ListaStruttureProposteAsl();
                var viewModel = new ListaStrutturePropostePridaNexViewModel(response.data);
                page.BindingContext = viewModel;
                // The page on top before the push is this one. Removing it after the push means
                // that going back from the facility list skips this page.
                var prec = App.Current.MainPage.Navigation.NavigationStack[App.Current.MainPage.Navigation.NavigationStack.Count - 1];
                await App.Current.MainPage.Navigation.PushAsync(page).ConfigureAwait(true);
                    App.Current.MainPage.Navigation.RemovePage(prec);
            }
            else
            {
                await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
            }
            IsBusy = false;
        }
        /// <summary>
        /// Example with three services: from 1 the index moves to 2 with both arrows on, then to 3,
        /// where the right arrow turns off. Another tap only sets the left arrow again and leaves
        /// the index at 3.
        /// </summary>
        public async void RightArrowMethod()
        {
            LeftArrow = true;
            if (IndexPrest + 1 <= CountPrest)
            {
                IndexPrest++;
                if (IndexPrest == CountPrest)
                    RightArrow = false;
                ControlloPrestazioni(response[IndexPrest - 1]);
            }
        }
        /// <summary>
        /// Mirrors RightArrowMethod: at index 1 nothing moves, and reaching 1 turns the left arrow
        /// off while the right arrow is always turned back on.
        /// </summary>
        public async void LeftArrowMethod(object appuntamentoSelezionato)
        {
            RightArrow = true;
            if (IndexPrest - 1 > 0)
            {
                IndexPrest--;
                if (IndexPrest == 1)
                    LeftArrow = false;
                ControlloPrestazioni(response[IndexPrest - 1]);
            }
        }
        /// <summary>
        /// A non-empty list replaces EsamiDisponibili. An empty list ends the flow: it shows an
        /// alert and replaces the whole navigation with a new home page, which also drops this
        /// page.
        /// </summary>
        protected async void ControlloPrestazioni(List<ResponseAppuntamentiPrenotazioneAsl> response)
        {
            if (response.Count > 0)
            {
                EsamiDisponibili = response;
            }
            else
            {
                await DisplayAlertStatic.DisplayAllertMessage("Nessuna prestazione disponibile", true).ConfigureAwait(true);
                App.Current.MainPage = new NavigationPage(new HomePageTabbed());
            }
        }
        public async void ConfermaPrimaAppuntamentoMetod()
        {
            try
            {
                // Nothing is sent unless the user accepts the pre-booking question; declining
                // leaves IsBusy as it was.
                if (await DisplayAlertStatic.DisplayAllertMessageQuestion(Vocabolario.messaggioPrePrenotazione, true).ConfigureAwait(true))
                {
                    IsBusy = true;
                    // IndexPrest is one-based, so subtracting one gives the zero-based position of
                    // the service on screen; for example, the second of three services is sent as
                    // 1.
                    var response = await Connessioni.ConfermaAppuntamentoAsl(true, IndexPrest - 1).ConfigureAwait(true);
                    if (string.IsNullOrWhiteSpace(response.errore))
                    {
                        // On success, the response data is the text shown to the user.
                        await DisplayAlertStatic.DisplayAllertMessage(response.data, false).ConfigureAwait(true);
                        // Returning to the root runs on the main thread after the message call
                        // completes, which removes every booking page from the navigation stack.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await App.Current.MainPage.Navigation.PopToRootAsync().ConfigureAwait(true);
                        });
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
                    }
                    IsBusy = false;
                }
            }
            catch (Exception e) { await DisplayAlertStatic.DisplayAllertCatch(e.Message, "Conferma appuntamento asl",true); IsBusy = false; }

        }
        #endregion
    }
}
