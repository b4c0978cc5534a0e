/*
 * Shows terms of service in a web view whose address comes from secure storage; declining pops the
 * page, and accepting calls the acceptance service and then loads contact data. Only when both
 * succeed does the tabbed home become the app root; otherwise an alert shows the error.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using AlleLin.Models;
using AlleLin.Services;
using AlleLin.Views.Home;
using Xamarin.Forms.Xaml;
using Page = Xamarin.Forms.Page;
using StaticClass = AlleLin.Models.StaticClass;

namespace AlleLin.Views.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewTerminiDiServizio : ContentPage
    {
        public WebViewTerminiDiServizio()
        {
            InitializeComponent();
            // Not awaited, so the constructor returns before the stored link is read and the web
            // view source is set.
            Ingresso();
        }
        public async void Ingresso()
        {
            string linkTermini = await SecureStorage.GetAsync("TerminiServizio").ConfigureAwait(true);
            WebViewTermini.Source = linkTermini;

        }
        private void ButtonRifiuto_OnClicked(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private async void ButtonAccetto_OnClicked(object sender, EventArgs e)
        {
            IsBusy = true;
            var rispostaAccettazioneTermini = await Connessioni.AccettaTerminiDiServizio().ConfigureAwait(true);
            // A null or empty error string counts as acceptance.
            if (string.IsNullOrEmpty(rispostaAccettazioneTermini.errore))
            {
                var risposta = await StaticClass.DatiContatti.RiceviUtenze().ConfigureAwait(true);
                if (risposta)
                {
                    // Replacing MainPage discards this navigation stack, so there is no going back
                    // to the terms.
                    Application.Current.MainPage = new NavigationPage(new HomePageTabbed());
                }
                else
                {
                    await DisplayAlertStatic.DisplayAllertMessage("Servizio momentaneamente non disponibile, riprova", true).ConfigureAwait(true);
                }
            }
            else
            {
                await DisplayAlertStatic.DisplayAllertMessage(rispostaAccettazioneTermini.errore, true).ConfigureAwait(true);
            }

            IsBusy = false;
        }
    }
}
