using System;
using System.Threading.Tasks;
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
            // ConfigureAwait(true) keeps the continuation on the UI thread so the browser launch
            // starts from it.
            var urlTermini = await SecureStorage.GetAsync("TerminiServizio").ConfigureAwait(true);
            // A missing "TerminiServizio" entry yields null, and new Uri then throws inside this
            // async void handler.
            await Browser.OpenAsync(new Uri(urlTermini), BrowserLaunchMode.SystemPreferred).ConfigureAwait(false);
        }
    }
}
