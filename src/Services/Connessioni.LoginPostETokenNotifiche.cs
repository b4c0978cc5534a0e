using System;
using System.Dynamic;
using System.Threading.Tasks;
using Com.OneSignal;
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.ViewModels;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        #region Login

        #region login
        /// <summary>
        /// Posts the login request and, on stato "200", copies the platform token and the patient's
        /// fiscal code into BaseViewModel. It returns 503 when offline and 500 after any exception,
        /// with no alert.
        /// </summary>
        public static async Task<Response<ResponseLogin>> LoginPost(bool login, bool loginFt=false)
        {
            try
            {
                if (await ControlloConnessione())
                {
                    var fingerprint = $"{new ExpandoObject()}";
                    var response = await ConnessionePost<Fingerprint, ResponseLogin>(fingerprint, fingerprint);

                    // A null stato makes this call throw, which ends in the 500 from the catch. On
                    // any other status the BaseViewModel values from an earlier login stay as they
                    // were.
                    if (response.stato.Equals("200"))
                    {
                        BaseViewModel.TokenConnessione = response.data.piattaforma;
                        BaseViewModel.CodFiscaleUtente = response.data.CF_Paziente;
                    }

                    return response;
                }

                return new Response<ResponseLogin>
                {
                    stato = "503",
                    errore = Vocabolario.MessaggioConnessione
                };
            }
            catch (Exception)
            {
                return new Response<ResponseLogin>
                {
                    stato = "500",
                    errore = Vocabolario.ErroreInesperato
                };
            }
        }
        #endregion

        #region Aggiorna Token

        /// <summary>
        /// Sends the notification id to the target stored under "updateTokenNotifiche": the
        /// OneSignal id on login, otherwise an empty string. The response starts at 500, so a
        /// missing target returns that status with ErroreLetturaUrl.
        /// </summary>
        public static async Task<Response<bool?>> AggiornaTokenNotifiche(bool login)
        {
            var response = new Response<bool?>();
            response.stato = "500";
            try
            {
                if (await ControlloConnessione())
                {
                    var tokenUpdate =
                        await SecureStorage.GetAsync("updateTokenNotifiche");
                    // strutturaPreferita is read but not required; a missing value is passed to
                    // ConnessionePost as it is.
                    var strutturaSelezionata =
                        await SecureStorage.GetAsync("strutturaPreferita");
                    if (!string.IsNullOrWhiteSpace(tokenUpdate))
                    {
                        dynamic utente = new ExpandoObject();
                        if (login)
                        {
                            OneSignal.Current.IdsAvailable((userId, token) => { utente.tokenNotification = userId; });
                        }
                        else
                        {
                            utente.tokenNotification = "";
                        }

                        var risposta = await new Rest<object, bool?>()
                            .ConnessionePost(utente, tokenUpdate, strutturaSelezionata)
                            .ConfigureAwait(true);
                        // The Rest result replaces the prepared response entirely, so its stato
                        // and errore are what the caller sees.
                        response = risposta;
                    }
                    else
                    {
                        response.errore = Vocabolario.ErroreLetturaUrl;
                    }
                }
                else
                {
                    response.stato = "503";
                    response.errore = Vocabolario.MessaggioConnessione;
                }
            }
            catch (Exception e)
            {

                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorUpdateTokenLogin", true).ConfigureAwait(true);
                response.errore = Vocabolario.ErroreAggiornamentoToken;
            }

            return response;
        }

        #endregion
        #endregion


}
}
