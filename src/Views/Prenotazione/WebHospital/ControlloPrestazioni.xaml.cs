using AlleLin.Models;
using AlleLin.Services;
using System;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione.WebHospital
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ControlloPrestazioniImpegnativa
    {
        public ControlloPrestazioniImpegnativa()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            AnnullaPrenSospesa();
            return true;
        }

        async void AnnullaPrenSospesa()
        {
            if (await DisplayAlert("Attenzione", "Sei sicuro di voler annullare la prenotazione?", "SI", "NO").ConfigureAwait(true))
            {
                isBusyStack.IsVisible = true;

                Response<String> response = await Connessioni.annullaPrenotazioneSospesa().ConfigureAwait(true);

                if (string.IsNullOrWhiteSpace(response.errore))
                {
                    await DisplayAlert("Attenzione", response.data, "OK").ConfigureAwait(true);
                    isBusyStack.IsVisible = false;
                }
                else
                {
                    await DisplayAlert("Attenzione", response.errore, "OK").ConfigureAwait(true);
                    isBusyStack.IsVisible = false;
                }

                await Navigation.PopAsync().ConfigureAwait(true);
            }
        }


    }
}
