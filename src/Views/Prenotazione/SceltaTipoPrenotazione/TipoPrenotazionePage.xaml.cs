/*
 * Presents the choice between booking types. The SSN handler opens either a screening tab page or
 * a referral-entry page, depending on a static screening flag. The ALPI handler opens the ALPI tab
 * page. Both handlers raise IsBusy before the push and clear it afterwards.
 */
using System;
using AlleLin.Models.BooleanDiControllo;
using AlleLin.ViewModels.Prenotazione;
using AlleLin.Views.Prenotazione.ALPI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione.SceltaTipoPrenotazione
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TipoPrenotazionePage : ContentPage
    {
        public TipoPrenotazionePage()
        {
            InitializeComponent();
        }

        private async void PrenotazioneSSN(object sender, EventArgs e)
        {
            IsBusy = true;

            InserimentoImpegnativa page = new InserimentoImpegnativa();
            // Both candidate pages are built before the flag is checked, each with its own view
            // model, though only one is pushed.
            page.BindingContext = new PrenotazioneViewModel(false, null, null);

            TabbedPageScreening pageScreening = new TabbedPageScreening();
            pageScreening.BindingContext = new PrenotazioneViewModel(false, null, null);

            // The flag is read on every tap rather than cached in this page.
            if (!IsEnableServizi.screening)
            {
                await Navigation.PushAsync(page).ConfigureAwait(false);
                IsBusy = false;
            }
            else
            {
                await Navigation.PushAsync(pageScreening).ConfigureAwait(false);
                IsBusy = false;
            }
        }

        private async void PrenotazioneALPI(object sender, EventArgs e)
        {
            IsBusy = true;

            // A new TabbedALPI is created on each tap, with no binding context assigned here.
            await Navigation.PushAsync(new TabbedALPI()).ConfigureAwait(false);
            IsBusy = false;
        }
    }
}
