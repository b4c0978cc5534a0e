using AlleLin.Models;
using AlleLin.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione.FennoDex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ControlloPrestazioniImpegnativaCyriDex : ContentPage
	{
		public ControlloPrestazioniImpegnativaCyriDex()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Fires the cancel prompt without waiting for it and consumes the back press, so the page
        /// stays while the question is shown and goes back once the booking is cancelled.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            AnnullaPrenSospesa();
            return true;
        }

        private async void AnnullaPrenSospesa() // annulla una prenotazione sospesa
        {
            bool answer = await DisplayAlert("Attenzione", "Sei sicuro di voler annullare la prenotazione?", "SI", "NO").ConfigureAwait(true);
            if (answer)
            {
                isBusyStack.IsVisible = true;
                Response<string> risposta = await Connessioni.annullaPrenotazioneSospesa().ConfigureAwait(true);
                // An empty or whitespace errore means success; the server text is then shown from
                // data.
                if (string.IsNullOrWhiteSpace(risposta.errore))
                {
                    await DisplayAlert("Attenzione",risposta.data, "OK").ConfigureAwait(true);
                    isBusyStack.IsVisible = false;
                }
                else
                {
                    await DisplayAlert("Attenzione",risposta.errore, "OK").ConfigureAwait(true);
                    isBusyStack.IsVisible = false;
                }

                await Navigation.PopAsync().ConfigureAwait(true);
            }

        }
    }
}
