/*
 * Backs a screen that reassigns an operator for a selected user record. The constructor stores the
 * record and starts loading an operator image URL from SecureStorage. The bound commands either
 * open an image popup or submit the change. Submitting checks the typed IdAccettazione and sends
 * it with the record through Connessioni.CambioOperatore. It then shows the returned message and
 * goes back to the navigation root, or shows the returned error.
 */
using System;
using AlleLin.Models.Utenze;
using Xamarin.Forms;

using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Services;
using Xamarin.Essentials;

namespace AlleLin.ViewModels.CambioIdOperatore
{
    public class CambioIdOperatoreViewModel : BaseViewModel
    {
        #region--attributes--
        ImageSource _imageIdOperator;
        string _idAccettazione;
        bool _displayPopup;
        bool _isBusy;
        private DatiUtenza _utenzaSelezionata = new DatiUtenza();
        #endregion
        #region--public attributes--
        public bool DisplayPopup
        {
            get
            {
                return _displayPopup;
            }
            set
            {
                _displayPopup = value;
                NotifyPropertyChanged("DisplayPopup");
            }
        }
        public ImageSource ImageIdOperator
        {
            get
            {
                return _imageIdOperator;
            }
            set
            {
                _imageIdOperator = value;
                NotifyPropertyChanged("ImageIdOperator");
            }
        }
        public DatiUtenza UtenzaSelezionata
        {
            get
            {
                return _utenzaSelezionata;
            }
            set
            {
                _utenzaSelezionata = value;
                NotifyPropertyChanged("UtenzaSelezionata");
            }
        }
        public string IdAccettazione
        {
            get
            {
                return _idAccettazione;
            }
            set
            {
                _idAccettazione = value;
                NotifyPropertyChanged("IdAccettazione");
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
        #endregion
        #region--Costruttore
        /// <summary>
        /// The image load is async void and not awaited, so the constructor returns at once and
        /// ImageIdOperator is filled in later through its change notification.
        /// </summary>
        public CambioIdOperatoreViewModel(DatiUtenza contattoSelezionato)
        {
            UtenzaSelezionata = contattoSelezionato;
            RiceviImmagineOperatore();
            CambioOperatoreCommand = new Command(CambioOperatoreMetod);
            ApriPopUpImmagineCommand = new Command(ApriPopUpImmagineMetod);
        }
        #endregion
        #region--Command--
        public Command CambioOperatoreCommand { get; set; }
        public Command ApriPopUpImmagineCommand { get; set; }
        #endregion
        #region--Metodi--
        /// <summary>
        /// Shows the image popup by setting the bound flag; the method contains no await and
        /// completes synchronously.
        /// </summary>
        public async void ApriPopUpImmagineMetod()
        {
            DisplayPopup = true;
        }
        public async void RiceviImmagineOperatore()
        {
            try
            {

                // SecureStorage returns null for an absent key, and new Uri then throws, as it
                // also does for a malformed or relative string; either way the empty catch leaves
                // ImageIdOperator at its previous value.
                string UrlImmagine = await SecureStorage.GetAsync("immagineIdOperatore").ConfigureAwait(true);
                // Xamarin.Forms converts the Uri to an ImageSource implicitly.
                ImageIdOperator = new Uri(UrlImmagine);
            }
            catch (Exception Ex)
            { }
        }
        public async void CambioOperatoreMetod()
        {
            try
            {
                // The whole exchange is queued onto the UI thread, so the alerts and navigation
                // below run on the thread that owns the page.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // A blank or whitespace-only id never reaches the server; the user gets a
                    // local alert instead.
                    if (!string.IsNullOrWhiteSpace(IdAccettazione))
                    {
                        Response<string> Response = await Connessioni.CambioOperatore(UtenzaSelezionata, IdAccettazione).ConfigureAwait(true);
                        // A blank errore marks success, in which case data holds the message text
                        // shown before popping back to the root page.
                        if (string.IsNullOrWhiteSpace(Response.errore))
                        {
                            await DisplayAlertStatic.DisplayAllertMessage(Response.data, false).ConfigureAwait(true);
                            await Application.Current.MainPage.Navigation.PopToRootAsync().ConfigureAwait(true);
                        }
                        else
                        {
                            await DisplayAlertStatic.DisplayAllertMessage(Response.errore, true).ConfigureAwait(true);
                        }
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage("Campo IdAccettazione vuoto",true).ConfigureAwait(true);
                    }
                });
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "Cambio operatore method()", false).ConfigureAwait(true);

            }
        }
        #endregion
    }
}
