/*
 * Sets up a page whose list builds each item's view by calling a method.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Prenotazione.PridaNex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PropostePridaNex : ContentPage
	{
		public PropostePridaNex()
		{
			InitializeComponent();
			// Must follow InitializeComponent, which assigns this XAML-named list field.
			ListaInformazioniAppuntamento.ItemTemplate = new DataTemplate(LoadDataTemplate);

		}
	}
}
