/*
 * Shows the home menu as a list of three entries, each holding its own navigation delegate, and
 * handles logout. LoadDataSource fills MainList once at construction, and a tap runs the tapped
 * entry's delegate. Logout updates the notification token off the UI thread, then returns to the
 * main thread to either replace the root page with Login or show an alert.
 */
using AlleLin.Constant;
using AlleLin.Models;
using AlleLin.Models.StruttureResources;
using AlleLin.Services;
using AlleLin.ViewModels.PrestazioniPrenotabili;
using AlleLin.Views.ListaStrutture;
using AlleLin.Views.Forms;
using AlleLin.Views.PrestazioniPrenotabili;
using AlleLin.Views.PrestazioniPrenotabili.PridaNex;
using AlleLin.Views.Settings;
using Syncfusion.XForms.Cards;
using System;
using System.Threading.Tasks;
using AlleLin.Views.Home;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        public MenuPage()
        {
            // Must run before LoadDataSource, because MainList is only created here.
            InitializeComponent();
            LoadDataSource();
        }
         
        private void LoadDataSource()
        {
            MenuItem[]menuItems =
            {
                new MenuItem("Scegli struttura", "\uF279",null,
                    () => Navigation.PushAsync(new ListaStrutturePage())),
                
                new MenuItem("Prestazioni prenotabili", "\uF755",null,
                    () =>
                    {
                        // The preferred facility's booking flow picks the page: PUGLIA_INTERNA
                        // opens the PridaNex facility list, and any other flow opens the
                        // bookable-services page with a new view model.
                        if(StruttureResources.strutturaPreferita.flussoPrenotazione!=FlussoPrenotazione.PUGLIA_INTERNA)
                        {
                             var page = new PrestazioniPrenotabiliPage();
                            var vm = new PrestazioniPrenotabiliViewModel();
                           page.BindingContext = vm;
                           Navigation.PushAsync(page);
                        }
                       else
                           Navigation.PushAsync(new ListaStrutturePropostePridaNex());
                        
                    }
                    ),
                new MenuItem("Impostazioni", "\uF8BA",null,
                    () => Navigation.PushAsync(new SettingPage())
                    ),

            };

            MainList.ItemsSource = menuItems;
        }

        

        private void MainList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            MenuItem item = (MenuItem) e.Item;

            // An entry whose Action is null is ignored on tap.
            item.Action?.Invoke();
        }

        private void LogOutBtn_OnClicked(object sender, EventArgs e)
        {
            // Task.Run has no synchronization context, so the code after the await also runs off
            // the UI thread. That is why both outcomes go through BeginInvokeOnMainThread.
            Task.Run(async () =>
            {
                Response<bool?> respone = await Connessioni.AggiornaTokenNotifiche(false).ConfigureAwait(true);

                // Logout succeeds only with empty error text and data exactly true. A null or
                // false result with no error text gets the generic message.
                if (String.IsNullOrWhiteSpace(respone.errore) && respone.data == true)
                    Device.BeginInvokeOnMainThread(() => Application.Current.MainPage = new NavigationPage(new Login()));
                else
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if(!String.IsNullOrWhiteSpace(respone.errore))
                            Application.Current.MainPage.DisplayAlert("ATTENZIONE", respone.errore, "OK");
                        else 
                            Application.Current.MainPage.DisplayAlert("ATTENZIONE", "Errore durante la procedura di logout, riprovare", "OK");
                    } );
            });
        }
    }
}
