/*
 * Changing a password and recovering one follow the same path. Each checks connectivity, reads a
 * key from SecureStorage, builds a dynamic body and posts it through Rest<object, string>,
 * returning that Response as it is. Each starts from an error response and fills in a status and a
 * localized message on the failure paths. An exception shows an alert and gives the generic error
 * message.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using System;
using System.Dynamic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        public static async Task<Response<string>> ChangePassword(string email, string oldPsw, string newPassword)
        {
            // This read is outside the try, so an exception from it reaches the caller instead of
            // the alert path.
            var struttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

            // This is the default outcome: the status stays "500" when the stored key is blank or
            // an exception is caught.
            var resultConnessioni = new Response<string>()
            {
                stato = "500"
            };

            try
            {
                bool connessione_eseguita = await ControlloConnessione().ConfigureAwait(true);
                if (!connessione_eseguita)
                {
                    resultConnessioni.stato = "503";
                    resultConnessioni.errore = Vocabolario.MessaggioConnessione;
                    return resultConnessioni;
                }

                var cambiaPasswordAuth = await SecureStorage.GetAsync("cambiaPasswordAuth").ConfigureAwait(true);
                // A null, empty or whitespace value skips the request and reports
                // ErroreLetturaUrl.
                if (!String.IsNullOrWhiteSpace(cambiaPasswordAuth))
                {
                    dynamic body = new ExpandoObject();
                    // Both passwords are trimmed, so "  abc " is sent as "abc"; RecuperaPassword
                    // sends its values untrimmed.
                    body.oldPassword = oldPsw.Trim();
                    body.newPassword = newPassword.Trim();

                    var connessione = new Rest<object, string>();
                    var networkPost = connessione.ConnessionePost(body, cambiaPasswordAuth, struttura);

                    var result = await networkPost.ConfigureAwait(true);
                    return result;
                }
                else
                    resultConnessioni.errore = Vocabolario.ErroreLetturaUrl;
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorModificaPassword", true).ConfigureAwait(true);
                resultConnessioni.errore = Vocabolario.messaggioErroreGenerico;
            }

            return resultConnessioni;
        }

		public static async Task<Response<string>> RecuperaPassword(string email,string newPassword)
		{
			// Same flow as ChangePassword, but the status codes come from Costanti and the storage
			// key read is "recuperoPsw".
			var resultConnessioni = new Response<string>()
			{
				stato = Costanti.Costanti.statusCodeError
			};

			try
			{
				var connessione_eseguita = await ControlloConnessione().ConfigureAwait(true);
				if (!connessione_eseguita)
				{
					resultConnessioni.stato = Costanti.Costanti.NotInternetStatus;
					resultConnessioni.errore = Vocabolario.MessaggioConnessione;
					return resultConnessioni;
				}

				var cambiaPasswordAuth = await SecureStorage.GetAsync("recuperoPsw").ConfigureAwait(true);
				if (!String.IsNullOrWhiteSpace(cambiaPasswordAuth))
				{
					// This read is inside the try, unlike in ChangePassword, so its exceptions are
					// caught.
					var struttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

					dynamic body = new ExpandoObject();
					body.email = email;
					body.newPassword = newPassword;

					var connessione = new Rest<object, string>();
					var networkPost = connessione.ConnessionePost(body, cambiaPasswordAuth, struttura);

					var result = await networkPost.ConfigureAwait(true);

					return result;
				}
				else
					resultConnessioni.errore = Vocabolario.ErroreLetturaUrl;
			}
			catch (Exception ex)
			{
				await DisplayAlertStatic.DisplayAllertCatch(ex.Message, Costanti.Costanti.ChiaveVocabolarioErrore, true).ConfigureAwait(true);
				resultConnessioni.errore = Vocabolario.messaggioErroreGenerico;
			}

			return resultConnessioni;
		}
    }
}
