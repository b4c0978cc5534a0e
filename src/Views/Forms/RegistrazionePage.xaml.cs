/*
 * Code-behind for a registration form: it builds the XAML layout, opens a stored terms-of-service
 * address in the browser when tapped, and copies the text of each picker's chosen item into the
 * bound view model. The picker handlers cast BindingContext to RegistrazioneViewModel, so that
 * context must be set before any selection fires.
 */
using System;
using System.Threading.Tasks;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.ViewModels.Forms;
using AlleLin.Views.LabelErrors;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Forms
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrazionePage : ContentPage
    {
        public RegistrazionePage()
        {
            InitializeComponent();
        }

        private async void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            // ConfigureAwait(true) resumes on the calling context before the browser is launched.
            var urlTermini = await SecureStorage.GetAsync("TerminiServizio").ConfigureAwait(true);
            // A missing "TerminiServizio" entry yields null, in which case no browser is opened.
            if (urlTermini == null)
            {
                return;
            }
            // The stored text must form an absolute URI, since the Uri constructor throws on a
            // relative or malformed string.
            await Browser.OpenAsync(new Uri(urlTermini), BrowserLaunchMode.SystemPreferred).ConfigureAwait(false);
        }

        // Each list choice hands the view model the name it looks the codes up by.
        private RegistrazioneViewModel ViewModel => (RegistrazioneViewModel)BindingContext;

        /// <summary>
        /// When the selection is cleared or the item is not a ResponseNazione, the cast yields
        /// null, so the view model property is set to null.
        /// </summary>
        private void Cittadinanza_OnSelectedIndexChanged(object sender, EventArgs e) => ViewModel.Cittadinanza = (((Picker)sender).SelectedItem as ResponseNazione)?.descrizione;

        private void Provincia_OnSelectedIndexChanged(object sender, EventArgs e) => ViewModel.ProvinciaResidenza = (((Picker)sender).SelectedItem as ResponseProvincie)?.provincia;

        private void Comune_OnSelectedIndexChanged(object sender, EventArgs e) => ViewModel.ComuneResidenza = (((Picker)sender).SelectedItem as ResponseComuni)?.nome;

        private void StatoCivile_OnSelectedIndexChanged(object sender, EventArgs e) => ViewModel.StatoCivile = (((Picker)sender).SelectedItem as ResponseStatoCivile)?.descrizione;

        private void Struttura_OnSelectedIndexChanged(object sender, EventArgs e) => ViewModel.StrutturaPreferitaDescrizione = (((Picker)sender).SelectedItem as ResponseStrutture)?.descrizione;
    }
}
