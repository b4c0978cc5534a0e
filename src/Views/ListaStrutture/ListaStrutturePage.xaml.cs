/*
 * Shows the list of structures and, when the popup closes, asks the server to switch back to the
 * previously stored structure; if the reply reports no error and a false login flag, the app
 * returns to the login screen.
 */
using AlleLin.Models;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.Services;
using AlleLin.Views.Forms;

using Syncfusion.ListView.XForms;

using System;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.ListaStrutture
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaStrutturePage : ContentPage
    {
        public ListaStrutturePage()
        {
            InitializeComponent();
            // Each cell template receives this page through parentValues.
            ListaStrutture.ItemTemplate = new DataTemplate(new StrutturaCellTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
        }

        private void popupLayoutASL_Closed(object sender, EventArgs e)
        {
            // Runs on a background thread, so every UI change below is marshalled back through
            // Device.BeginInvokeOnMainThread.
            Task.Run(async () =>
            {
                Task<string> taskOldStruct = Xamarin.Essentials.SecureStorage.GetAsync("codStrutturaOld");
                Response<ResponseCambiaStruttura> result = await Connessioni.CambioStruttura(await taskOldStruct.ConfigureAwait(true)).ConfigureAwait(true);
                // result.data is read only when errore is blank.
                if (string.IsNullOrWhiteSpace(result.errore) && !result.data.login)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Application.Current.MainPage.DisplayAlert("ATTENZIONE", result.errore, "OK");
                        // Replacing MainPage discards the current navigation stack.
                        Application.Current.MainPage = new NavigationPage(new Login());
                        return;
                    });
                }
            });
        }
    }
}
