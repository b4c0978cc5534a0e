/*
 * Drives the form for recovering a forgotten username or password. The send command reads the
 * Email and the two check boxes inherited from LoginViewModel, calls the matching Connessioni
 * request, and shows the returned data or error in an alert. After a successful password request,
 * the e-mail is stored in SecureStorage under "mailPasswordSmarrita" and ModificaPasswordPage is
 * pushed. The PIN command pushes the same page directly. Both password routes stop with a
 * beta-block alert when AppResources.BooleanFunzioniBeta is "true".
 */
using AlleLin.Models;
using AlleLin.Services;
using AlleLin.StringResources;
using AlleLin.Views.Home;
using AlleLin.Views.ListaStrutture;
using AlleLin.Views.Settings;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlleLin.ViewModels.Forms
{
    [Preserve(AllMembers = true)]
    public class ForgotPasswordViewModel : LoginViewModel
    {
        /// <summary>
        /// base() runs LoginViewModel's field initialisers, so the username box starts checked and
        /// the password box unchecked.
        /// </summary>
        public ForgotPasswordViewModel() : base()
        {
            SignUpCommand = new Command(SignUpClicked);
            SendCommand = new Command(SendClicked);
            SendCommandPin = new Command(SendclickedPin);
        }
        
        public Command SendCommand { get; set; }
        public Command SignUpCommand { get; set; }

        public Command SendCommandPin { get; set; }
        /// <summary>
        /// Needs one box checked and a non-blank Email; otherwise control falls through to show
        /// both e-mail indicators. The username box is tested first. The beta flag blocks only the
        /// password route, and it does so before any request is sent.
        /// </summary>
        private async void SendClicked(object obj)
        {
            if (IsCheckBoxUsernameChecked || IsCheckBoxPasswordChecked)
            {
                if (!string.IsNullOrWhiteSpace(Email))
                {
                    IsVisibleErrorEmail = false;
                    IsVisibleValiditationEmail = false;

                    Response<string> response;

                    if (IsCheckBoxUsernameChecked)
                        response = await Connessioni.RecuperoUsername(Email).ConfigureAwait(true);
                    else if (AppResources.BooleanFunzioniBeta == "true")
                    {
                        await DisplayAlertStatic.DisplayAllertMessagebloccoFunzioniBeta().ConfigureAwait(true);
                        return;
                    }
                    else
                        response = await Connessioni.RecuperoPassword(Email).ConfigureAwait(true);


                    // A blank errore means success, and response.data then holds the message for
                    // the user.
                    if (string.IsNullOrWhiteSpace(response.errore))
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(response.data, true).ConfigureAwait(true);
                        await SecureStorage.SetAsync("mailPasswordSmarrita", Email).ConfigureAwait(true);

                        // Username recovery only shows the message and stays on this page;
                        // password recovery also opens the change page on the main thread.
                        if (IsCheckBoxPasswordChecked)
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await Application.Current.MainPage.Navigation.PushAsync(new ModificaPasswordPage(true)).ConfigureAwait(true);
                            });
                    }
                    else
                    {
                        await DisplayAlertStatic.DisplayAllertMessage(response.errore, true).ConfigureAwait(true);
                    }
                    return;
                }
            }
            IsVisibleErrorEmail = true;
            IsVisibleValiditationEmail = true;
        }
        private void SignUpClicked(object obj)
        {

        }
        /// <summary>
        /// Opens the change page without sending any request, subject to the same beta block as
        /// SendClicked.
        /// </summary>
        private void SendclickedPin()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (AppResources.BooleanFunzioniBeta == "true")
                {
                    await DisplayAlertStatic.DisplayAllertMessagebloccoFunzioniBeta().ConfigureAwait(true);
                    return;
                }
                await Application.Current.MainPage.Navigation.PushAsync(new ModificaPasswordPage(true)).ConfigureAwait(true);
            });
        }
        
    }
}
