/*
 * Tabbed home page that builds its two tabs in code and, from tap handlers, pushes the
 * notifications, structure-list or contact page onto the navigation stack, the contact page only
 * after the user confirms a question dialog.
 */
using System;
using System.Threading.Tasks;
using AlleLin.Constant;
using AlleLin.Services;
using AlleLin.Views.ListaStrutture;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Home
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomePageTabbed : TabbedPage
	{
		public HomePageTabbed()
		{
			InitializeComponent();

            // Tabs appear in the order they are added, so the main page comes first and the menu
            // second.
            Children.Add(new PaginaPrincipaleRegion());
            Children.Add(new MenuPage());
        }

        void NotifyTapped(System.Object sender, System.EventArgs e)
        {
            this.Navigation.PushAsync(new Notifiche.NotifichePage());
        }

        async void cambiaStruttura(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new ListaStrutturePage()).ConfigureAwait(true);
        }

		async void VaiPaginaContattaciMethod(object sender, System.EventArgs e)
		{
			bool answer = await DisplayAlertStatic.DisplayAllertMessageQuestion("Vuoi segnalare un bug?", true).ConfigureAwait(true);
			// Declining leaves the user on this page.
			if (answer)
			{
				await Navigation.PushAsync(new Contattaci.ContactUsPage()).ConfigureAwait(true);
			}
		}
	}
}
