/*
 * Code-behind for a contact detail page whose BindingContext is expected to be a DatiUtenza, with
 * handlers that route from it to other screens and to service calls. Editing pushes a form built
 * from the current context. Deleting a secondary contact calls Connessioni.EliminaContatto and
 * reloads the contact list. For the main user, deletion opens a popup whose button deletes the
 * whole account through EliminaAccount. The edit and delete handlers first check the beta flag in
 * AppResources. The appointments handler picks a view model from the preferred structure's booking
 * flow.
 */
using AlleLin.Models.StaticClass;
using AlleLin.Models.StruttureResources;
using AlleLin.Models.Utenze;
using AlleLin.Services;
using AlleLin.StringResources;
using AlleLin.ViewModels.Appuntamenti;
using AlleLin.ViewModels.Appuntamenti.ASL;
using AlleLin.ViewModels.Appuntamenti.PridaNex;
using AlleLin.ViewModels.Appuntamenti.WebHospital;
using AlleLin.ViewModels.Contacts;
using AlleLin.ViewModels.Prenotazione;
using AlleLin.Views.Appuntamenti;
using AlleLin.Views.Forms;
using AlleLin.Views.Home;
using AlleLin.Views.Prenotazione;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Contacts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DettagliContatto : ContentPage
    {
        /// <summary>
        /// Set once by the constructor. When true, deletion goes through the account-deletion popup
        /// instead of removing a single contact.
        /// </summary>
        private bool utentePrincipale;
        /// <summary>
        /// Defaults to false, so callers that pass no argument get the ordinary contact-deletion
        /// path.
        /// </summary>
        public DettagliContatto(bool _utentePrincipale = false)
        {
            InitializeComponent();

            utentePrincipale = _utentePrincipale;
        }
        private async void VaiPaginaModificaContatto(object sender, EventArgs e)
        {
            try
            {
                // The beta flag is a string compared with exactly "true". Any other value,
                // including "True", lets the edit proceed.
                if (AppResources.BooleanFunzioniBeta == "true")
                {
                    await DisplayAlertStatic.DisplayAllertMessagebloccoFunzioniBeta().ConfigureAwait(true);
                    return;
                }
                // The edit view model receives the page's whole BindingContext, so the form works
                // on the contact currently shown.
                AggiungiContattoPage aggiungiContatto = new AggiungiContattoPage
                {
                    BindingContext = new EditContactViewModel(BindingContext)
                };
                _ = Navigation.PushAsync(aggiungiContatto);
            }
            catch (Exception)
            {

            }
        }
        private async void EliminaContatto(object sender, EventArgs e)
        {
            try
            {
                if (AppResources.BooleanFunzioniBeta == "true")
                {
                    await DisplayAlertStatic.DisplayAllertMessagebloccoFunzioniBeta().ConfigureAwait(true);
                    return;
                }
                IsBusy.IsVisible = true;
                var utente = BindingContext as DatiUtenza;
                // The main user is not deleted here. The popup is opened and its button handler
                // (SfButton_Clicked) performs the account deletion, so the busy view is hidden
                // before returning.
                if (utentePrincipale)
                {
                    popupLayoutASL.Show();
                    IsBusy.IsVisible = false;
                    return;
                }
                if (await DisplayAlert("ATTENZIONE", "SICURO DI VOLER ELIMINARE QUESTO CONTATTO?", "SI", "NO").ConfigureAwait(true))
                {
                    // Deletion is keyed by the contact's codiceFiscale. An empty or whitespace
                    // errore in the response means success, and data then carries the message
                    // shown to the user.
                    var response = await Connessioni.EliminaContatto(utente.codiceFiscale).ConfigureAwait(true);
                    if (string.IsNullOrWhiteSpace(response.errore))
                    {
                        await DisplayAlert("CONGRATULAZIONI", response.data, "ok").ConfigureAwait(true);
                        // The contact list is fetched again before the app root is replaced with a
                        // new tabbed home page. This rebuild also discards the current navigation
                        // stack, including this page.
                        await DatiContatti.RiceviUtenze().ConfigureAwait(true);
                        Application.Current.MainPage = new NavigationPage(new HomePageTabbed());
                        IsBusy.IsVisible = false;
                    }
                    else
                    {
                        await DisplayAlert("ATTENZIONE", "Operazione fallita: " + response.errore, "ok").ConfigureAwait(true);
                        IsBusy.IsVisible = false;
                    }
                }
                else
                {
                    IsBusy.IsVisible = false;
                }
            }
            catch (Exception)
            {
                // Any exception from the dialogs or the service call ends here: the busy view is
                // hidden and a generic retry message is shown.
                IsBusy.IsVisible = false;
                await DisplayAlert("Attenzione", "Qualcosa è andato storto", "riprova").ConfigureAwait(true);
            }
        }

        private async void SfButton_Clicked(object sender, EventArgs e)
        {
            if (AppResources.BooleanFunzioniBeta == "true")
            {
                await DisplayAlertStatic.DisplayAllertMessagebloccoFunzioniBeta().ConfigureAwait(true);
                return;
            }
            var utente = BindingContext as DatiUtenza;
            _ = popupLayoutASL.PopupView.ContentTemplate.Values;
            // The password is read from the bound DatiUtenza. When it is null or empty, only a
            // warning is shown and the popup stays open.
            if (string.IsNullOrEmpty(utente.password))
            {
                Application.Current.MainPage.DisplayAlert("Attenzione", "Inserire la password", "ok");
            }
            else
            {
                if (await DisplayAlert("ATTENZIONE", "SICURO DI VOLER ELIMINARE L' UTENZA?", "SI", "NO").ConfigureAwait(true))
                {
                    // The account is deleted using only the password, with no contact identifier.
                    // On success the app root becomes a new Login page, and on failure or
                    // cancellation the popup is closed.
                    var response = await Connessioni.EliminaAccount(utente.password).ConfigureAwait(true);
                    if (string.IsNullOrWhiteSpace(response.errore))
                    {
                        await DisplayAlert("CONGRATULAZIONI", response.data, "ok").ConfigureAwait(true);

                        Application.Current.MainPage = new NavigationPage(new Login());
                    }
                    else
                    {
                        await DisplayAlert("ATTENZIONE", "Operazione fallita: " + response.errore, "ok").ConfigureAwait(true);
                        popupLayoutASL.IsOpen = false;
                    }
                }
                else
                {
                    popupLayoutASL.IsOpen = false;
                }
            }

        }

        private async void TapGesturePrenotazione(object sender, EventArgs e)
        {
            IsBusy.IsVisible = true;

            var prenotazione = new InserimentoImpegnativa
            {
                BindingContext = new PrenotazioneViewModel(false)
            };

            await Navigation.PushAsync(prenotazione);
            IsBusy.IsVisible = false;
        }

        private async void TapGestureAppuntamenti(object sender, EventArgs e)
        {
            IsBusy.IsVisible = true;
            var contatto = BindingContext as DatiUtenza;

            var duettaglio = new AppuntamentoInDettaglio();
            // flussoPrenotazione selects the appointments backend: 1 for WebHospital, 2 for ASL, 3
            // for PridaNex. Each view model receives the detail page and the current contact, and
            // the page is pushed onto the root page's navigation stack.
            switch (StruttureResources.strutturaPreferita.flussoPrenotazione)
            {
                case 1:
                    duettaglio.BindingContext = new AppuntamentiViewModelWebHospital(duettaglio, contatto);
                    IsBusy.IsVisible = false;
                    await Application.Current.MainPage.Navigation.PushAsync(duettaglio).ConfigureAwait(false);
                    break;
                case 2:
                    var aslmodel = new AppuntamentiViewModelAsl(duettaglio, contatto);
                    IsBusy.IsVisible = false;
                    duettaglio.BindingContext = aslmodel;
                    await Application.Current.MainPage.Navigation.PushAsync(duettaglio).ConfigureAwait(false);
                    break;
                case 3:
                    var aslcmodel = new AppuntamentiViewModelPridaNex(duettaglio, contatto);
                    duettaglio.BindingContext = aslcmodel;
                    IsBusy.IsVisible = false;
                    await Application.Current.MainPage.Navigation.PushAsync(duettaglio).ConfigureAwait(false);
                    break;
            }
        }
    }
}
