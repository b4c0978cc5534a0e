/*
 * Lets the user choose between making a payment, viewing payment history, opening medical payments
 * and watching a payments tutorial. The payment and history handlers read the shared
 * `StruttureResources.strutturaPreferita.flussoPrenotazione` value to pick a page and view model
 * pair. Each handler creates the page first, passes it to the view model's constructor, sets it as
 * the binding context and pushes it onto the navigation stack.
 */
using System;
using AlleLin.Models.StruttureResources;
using AlleLin.ViewModels.Pagamenti;
using AlleLin.ViewModels.Pagamenti.PridaNex;
using AlleLin.ViewModels.Pagamenti.PagamentiGPI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using AlleLin.Models.TutorialOnboarding;
using AlleLin.Services;
using System.Text.Json;
using System.Collections.ObjectModel;
using AlleLin.Models;
using AlleLin.Views.TutorialOnboarding;
using AlleLin.ViewModels.TutorialOnboarding;
using AlleLin.Views.Pagamenti.PridaNex;

namespace AlleLin.Views.Pagamenti
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SceltaStoricoPagaPage : ContentPage
    {
        public SceltaStoricoPagaPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The medical card and separator are only switched on here; this method never sets
            // them back to false.
            if (Models.BooleanDiControllo.IsEnableServizi.IsEnableMedico)
            {
                cardmedico.IsVisible = true;
                separatorMedico.IsVisible = true;
            }
        }

        private void Pagamento(object sender, EventArgs e)
        {
            // flussoPrenotazione 3 uses the PridaNex page, 2 reuses PagamentiPage with the GPI
            // view model, and any other value falls back to the default view model.
            if(StruttureResources.strutturaPreferita.flussoPrenotazione == 3)
            {
                // The page is created before its view model because the view model takes the page
                // in its constructor; PushAsync is not awaited, so the handler returns before
                // navigation finishes.
                PagamentiPagePridaNex PagamentiPagePridaNex = new PagamentiPagePridaNex();
                PagamentiPridaNexViewModel Pvm = new PagamentiPridaNexViewModel(PagamentiPagePridaNex);
                PagamentiPagePridaNex.BindingContext = Pvm;
                Navigation.PushAsync(PagamentiPagePridaNex);
            }
            else if (StruttureResources.strutturaPreferita.flussoPrenotazione == 2)
            {
                PagamentiPage PagamentiPage = new PagamentiPage();
                PagamentiGPIViewModel Pvm = new PagamentiGPIViewModel(PagamentiPage);
                PagamentiPage.BindingContext = Pvm;
                Navigation.PushAsync(PagamentiPage);
            }
            else
            {
                PagamentiPage PagamentiPage = new PagamentiPage();
                PagamentiViewModel Pvm = new PagamentiViewModel(PagamentiPage);
                PagamentiPage.BindingContext = Pvm;
                Navigation.PushAsync(PagamentiPage);
            }
        }

        private void Storico(object sender, EventArgs e)
        {
            // Only value 3 gets a separate history page; 2 and any other value share
            // StoricoPagamentiPage with the default history view model.
            if (StruttureResources.strutturaPreferita.flussoPrenotazione == 3)
            {
                StoricoPagamentiPagePridaNex StoricoPagamentiPagePridaNex = new StoricoPagamentiPagePridaNex();
                StoricoPagamentiPridaNexViewModel Vm = new StoricoPagamentiPridaNexViewModel(StoricoPagamentiPagePridaNex);
                StoricoPagamentiPagePridaNex.BindingContext = Vm;
                Navigation.PushAsync(StoricoPagamentiPagePridaNex);
            }
            else
            {
                StoricoPagamentiPage StoricoPagamentiPage = new StoricoPagamentiPage();
                StoricoPagamentiViewModel Vm = new StoricoPagamentiViewModel(StoricoPagamentiPage);
                StoricoPagamentiPage.BindingContext = Vm;
                Navigation.PushAsync(StoricoPagamentiPage);
            }
        }
        private async void Medico(object sender, EventArgs e)
        {
            // This navigates through Application.Current.MainPage rather than this page's own
            // Navigation; with ConfigureAwait(false), nothing after the push needs the UI thread.
            await Application.Current.MainPage.Navigation.PushAsync(new MedicoPagamentiPage()).ConfigureAwait(false);
        }

        private async void pagamentiTutorialClicked(object sender, EventArgs e)
        {
            try
            {
                // This fetches the onboarding slides for the "pagamento" key; ConfigureAwait(true)
                // keeps the rest of the handler on the UI thread, where pages are created and
                // pushed.
                Response<ObservableCollection<Boarding>> Rsp = await Connessioni.Tutorial("pagamento", false).ConfigureAwait(true);
                // A null or blank errore means success; on any other value the handler ends
                // silently without showing a message.
                if (string.IsNullOrWhiteSpace(Rsp.errore))
                {
                    // Each slide gets its own WalkthroughItemPage as RotatorItem before the
                    // collection is handed to the view model.
                    for (int i = 0; i < Rsp.data.Count; i++)
                        Rsp.data[i].RotatorItem = new WalkthroughItemPage();

                    OnBoardingAnimationPage Page = new OnBoardingAnimationPage();
                    OnBoardingAnimationViewModel Vm = new OnBoardingAnimationViewModel(Rsp.data);
                    Page.BindingContext = Vm;
                    await Application.Current.MainPage.Navigation.PushAsync(Page).ConfigureAwait(true);
                }
            }
            catch (Exception err)
            {
                // Exceptions from the fetch, slide setup or navigation all end up here and are
                // reported with the handler name as context.
                await DisplayAlertStatic.DisplayAllertCatch(err.Message, "pagamentiTutorialClick", true).ConfigureAwait(true);
            }
        }
    }
}
