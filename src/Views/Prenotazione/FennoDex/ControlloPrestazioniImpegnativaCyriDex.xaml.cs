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
        /// Fires the cancel prompt without waiting for it and still lets the base handle the back
        /// press, so the page may navigate away while the question is shown.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            AnnullaPrenSospesa();
            return base.OnBackButtonPressed();
        }

        private async void AnnullaPrenSospesa() // annulla una prenotazione sospesa
        {
            // ConfigureAwait(false) may resume off the UI thread, yet isBusyStack is set right
            // after.
            bool answer = await DisplayAlert("Attenzione", "Sei sicuro di voler annullare la prenotazione?", "SI", "NO").ConfigureAwait(false);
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
            }

        }
    }
}
