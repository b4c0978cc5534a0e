/*
 * Page code-behind whose button handler creates a ModificaPasswordPage with true and pushes it
 * onto this page's navigation stack.
 */
using AlleLin.Views.Forms;
using AlleLin.Views.Settings;
using Syncfusion.XForms.Buttons;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Views.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DimenticaUsernamePasswordPage : ContentPage
    {
        public DimenticaUsernamePasswordPage()
        {
            InitializeComponent();
        }

        private async void SfButton_OnClicked(object sender, EventArgs e)
        {
            ModificaPasswordPage modificaPasswordPage = new ModificaPasswordPage(true);
            // ConfigureAwait(true) resumes on the captured context after the push, so any later
            // code here would run back on the UI thread.
            await Navigation.PushAsync(modificaPasswordPage).ConfigureAwait(true);
        }


    }
}
