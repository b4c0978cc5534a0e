/*
 * View model that lists the facilities offered and opens the bookable services page for the one
 * the user taps. The constructor fetches the facilities from
 * Connessioni.listaOfferteStrutturePridaNex on a background task and assigns them on the main
 * thread. A tap in a Syncfusion list view runs ConfermaStrutturaCommand. The command fetches that
 * facility's services through listaPrestazioniPridaNex and pushes a PrestazioniPrenotabiliPage
 * bound to a PrestazioniPrenotabiliViewModel built from the result. Service error messages and
 * caught exceptions are shown through DisplayAlertStatic.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni.Asl;
using AlleLin.Services;
using AlleLin.Views.PrestazioniPrenotabili;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlleLin.ViewModels.PrestazioniPrenotabili.PridaNex
{
    public class ListaStrutturePropostePridaNexViewModel: BaseViewModel
    {
        #region field

        protected bool _isBusy = false;

        /// <summary>
        /// Null until the constructor's fetch succeeds, and it stays null if the service returns an
        /// error.
        /// </summary>
        protected List<ResponseStruttureErogatriciAsl> _listaStruttureErogatrici;

        #endregion

        #region costruttore

        public ListaStrutturePropostePridaNexViewModel()
        {
            // The command is created before the fetch starts, so the tap binding exists as soon as
            // the view model is built.
            ConfermaStrutturaCommand = new Command(ConfermaStrutturaMetod);

            // Not awaited: the constructor returns immediately, and IsBusy is not raised during
            // this initial load.
            Task.Run(async () =>
            {

                Response<List<ResponseStruttureErogatriciAsl>> response = await Services.Connessioni.listaOfferteStrutturePridaNex().ConfigureAwait(true);

                if (String.IsNullOrWhiteSpace(response.errore))
                {
                    // Assigned on the main thread so the PropertyChanged it raises updates the
                    // bound list view from the UI thread.
                    await Device.InvokeOnMainThreadAsync(() => { ListaStruttureErogatrici = response.data; }).ConfigureAwait(true);

                }
                else
                {
                    await Device.InvokeOnMainThreadAsync(async () =>
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(response.errore).ConfigureAwait(true);
                    }).ConfigureAwait(true);
                }

            });
        }

        #endregion

        #region property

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

        #endregion

        #region method

        /// <summary>
        /// This is an async void command handler that nothing awaits, so any exception has to be
        /// caught inside the method.
        /// </summary>
        public async void ConfermaStrutturaMetod(object obj)
        {
            try
            {
                // Only ItemTappedEventArgs are handled; any other parameter, including null, makes
                // the method return without doing anything.
                if (obj is Syncfusion.ListView.XForms.ItemTappedEventArgs args)
                {
                    // The as cast gives null when the tapped item is of a different type.
                    ResponseStruttureErogatriciAsl offerta = args.ItemData as ResponseStruttureErogatriciAsl;

                    IsBusy = true;

                    Response<ObservableCollection<string>> responsePrestazioni = await Services.Connessioni.listaPrestazioniPridaNex(offerta).ConfigureAwait(true);

                    if (String.IsNullOrWhiteSpace(responsePrestazioni.errore))
                    {
                        PrestazioniPrenotabiliPage page = new PrestazioniPrenotabiliPage();

                        // For example, three returned names push the page showing those three;
                        // zero names show messaggioNessunaPrestazione and keep the current page.
                        if (responsePrestazioni.data.Count > 0)
                        {
                            // Uses the constructor that takes a list, so the new view model does
                            // not run a fetch of its own.
                            PrestazioniPrenotabiliViewModel pagina = new PrestazioniPrenotabiliViewModel(responsePrestazioni.data);

                            page.BindingContext = pagina;

                            await Application.Current.MainPage.Navigation.PushAsync(page).ConfigureAwait(true);
                        }
                        else
                        {
                            await DisplayAlertStatic.DisplayAllertMessage(Vocabolario.messaggioNessunaPrestazione).ConfigureAwait(true);
                        }

                        IsBusy = false;
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(responsePrestazioni.errore).ConfigureAwait(true);
                    }

                    // Also clears the flag on the error branch; the success branch has already
                    // cleared it.
                    IsBusy = false;
                }
            }
            catch(Exception ex)
            {
                // The context string tells you where the alert came from; IsBusy is reset
                // afterwards so the busy indicator does not stay on after a failure.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Conferma struttura method pagina listra strutture asl").ConfigureAwait(true);
                IsBusy = false;
            }
        }

        #endregion
    }
}
