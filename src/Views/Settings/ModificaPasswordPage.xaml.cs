/*
 * A password-change page with two modes. In normal mode the user types the current password and
 * the new one twice, and the change is sent to the server. On success, the new password is saved
 * in secure storage and the page is popped. In pin mode, the first two fields hold an email and a
 * pin, and only the pin button is shown. Once the server accepts them, the page turns into the
 * new-password form, and submitting it uses the pin-based change call.
 */
using AlleLin.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using AlleLin.Models;
using Xamarin.Forms.Xaml.Diagnostics;

namespace AlleLin.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModificaPasswordPage : ContentPage
    {
        /// <summary>
        /// Set only when the constructor gets true. It picks ModificaPasswordPin over
        /// ModificaPassword in the submit handler.
        /// </summary>
        private bool accessoPin;
        public ModificaPasswordPage(bool pin)
        {
            InitializeComponent();

            if (pin)
            {
                accessoPin = pin;
                stack2.IsVisible = false;
                lblIndicazioni.IsVisible = false;
                btnCambia.IsVisible = false;

                oldPasswordEntry.Placeholder = "Email";
                oldPasswordHint.Hint = "Email";
                oldPasswordEntry.IsPassword = false;
                oldPasswordHint.EnablePasswordVisibilityToggle = false;
                // The email stored under "mailPasswordSmarrita" is read asynchronously and used to
                // prefill the field on the main thread. If the value is null or blank, the field
                // is left empty.
                Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (!string.IsNullOrWhiteSpace(await SecureStorage.GetAsync("mailPasswordSmarrita")
                            .ConfigureAwait(true)))
                        {
                            oldPasswordEntry.Text =
                                await SecureStorage.GetAsync("mailPasswordSmarrita").ConfigureAwait(true);
                        }
                    }
                );
                NewPasswordEntry.Placeholder = "Inserisci pin";
                NewPasswordHint.Hint = "Inserisci pin";
                NewPasswordHint.EnablePasswordVisibilityToggle = false;
                NewPasswordEntry.IsPassword = false;
                btnPin.IsVisible = true;
            }
        }

        private async void InviaDatiPerCambiarePassord(object sender, EventArgs e)
        {
            try
            {
                isBusy.IsVisible = true;
                // In pin mode oldPasswordEntry still holds the email, even after it is hidden, and
                // NewPasswordEntry was cleared after pin verification. So this check requires the
                // new password in both fields.
                if (!string.IsNullOrEmpty(oldPasswordEntry.Text) && !string.IsNullOrEmpty(NewPasswordEntry.Text) &&
                    !string.IsNullOrEmpty(NewRePasswordEntry.Text))
                {
                    if (NewPasswordEntry.Text == NewRePasswordEntry.Text)
                    {
                        var result = new Response<string>();

                        if (accessoPin)
                        {
                            result = await Connessioni.ModificaPasswordPin(oldPasswordEntry.Text,
                                NewPasswordEntry.Text).ConfigureAwait(true);
                        }
                        else
                        {
                            result = await Connessioni.ModificaPassword(oldPasswordEntry.Text, NewPasswordEntry.Text)
                                .ConfigureAwait(true);
                        }

                        // A null or blank errore counts as success, and result.data supplies the
                        // message shown to the user.
                        if (string.IsNullOrWhiteSpace(result.errore))
                        {
                            isBusy.IsVisible = false;
                            await DisplayAlert("Complimenti", result.data, "OK").ConfigureAwait(true);
                            // Runs only after the user dismisses the success alert, and before the
                            // page is popped, so the stored password matches the one just accepted
                            // by the server.
                            await SecureStorage.SetAsync("password", NewPasswordEntry.Text).ConfigureAwait(true);
                            await Navigation.PopAsync().ConfigureAwait(true);
                        }
                        else
                        {
                            isBusy.IsVisible = false;
                            await DisplayAlert("Attenzione", result.errore, "OK").ConfigureAwait(true);
                        }
                    }
                    else
                    {
                        await DisplayAlert("Attenzione", "Le nuove password non corrispondono, ricontrollare", "ok")
                            .ConfigureAwait(true);
                        isBusy.IsVisible = false;
                    }
                }
                else
                {
                    await DisplayAlert("Attenzione", "Riempi tutti i campi", "ok").ConfigureAwait(true);
                    isBusy.IsVisible = false;
                }
            }
            catch (Exception error)
            {
                // Any exception from the server calls, storage or navigation ends up here. The
                // busy indicator is hidden before the message is shown.
                Console.WriteLine(error);
                isBusy.IsVisible = false;
                await DisplayAlert("Attenzione", error.Message + " Qualcosa è andato storto riprova", "ok")
                    .ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Each of these three handlers flips masking on one field. In pin mode the visibility
        /// toggles are turned off on the hints, and the first two fields are unmasked.
        /// </summary>
        private void visualizzaPassword(object sender, EventArgs e)
        {
            oldPasswordEntry.IsPassword = !oldPasswordEntry.IsPassword;
        }

        private void visualizzaPassword2(object sender, EventArgs e)
        {
            NewPasswordEntry.IsPassword = !NewPasswordEntry.IsPassword;
        }

        private void visualizzaPassword3(object sender, EventArgs e)
        {
            NewRePasswordEntry.IsPassword = !NewRePasswordEntry.IsPassword;
        }

        private async void BtnPin_OnClicked(object sender, EventArgs e)
        {
            isBusy.IsVisible = true;
            // Sends the email and pin as typed, with no empty-field check, unlike the submit
            // handler.
            var pin = await Connessioni.VerificaPinPassword(oldPasswordEntry.Text, NewPasswordEntry.Text)
                .ConfigureAwait(true);

            if (string.IsNullOrWhiteSpace(pin.errore))
            {
                // On success the full form is revealed. The email entry is hidden but keeps its
                // text, because the later submit passes it as the first argument. The pin is
                // cleared so it is not reused as the new password.
                stack1.IsVisible = true;
                stack2.IsVisible = true;
                lblIndicazioni.IsVisible = true;
                btnCambia.IsVisible = true;

                NewPasswordHint.Hint = "Nuova Password";
                NewPasswordEntry.Placeholder = "Inserisci Password";
                NewPasswordEntry.Text = "";
                NewPasswordEntry.IsPassword = true;
                NewPasswordHint.EnablePasswordVisibilityToggle = true;
                oldPasswordEntry.IsVisible = false;
                oldPasswordHint.IsVisible = false;
                btnPin.IsVisible = false;
            }
            else
            {
                // On failure the page stays in pin mode and the error is shown through the shared
                // helper. Either way, the busy indicator is hidden afterwards.
                await DisplayAlertStatic.DisplayAllertMessage(pin.errore, true).ConfigureAwait(true);
            }

            isBusy.IsVisible = false;
        }
    }
}
