/*
 * Sends an acceptance id and the user's data as a POST through Rest, once there is a connection
 * and secure storage holds both an id and a preferred structure. Every outcome comes back as a
 * Response<string>: either the call's own reply or a local one carrying a status code and a
 * vocabulary message.
 */
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
#pragma warning disable CS1998
#pragma warning disable RCS1210 // Return completed task instead of returning null.
#pragma warning disable RCS1046 // Asynchronous method name should end with 'Async'.
#pragma warning disable RCS1145 // Remove redundant 'ConfigureAwait(false)' call.

using Refit;
using System;
using System.Dynamic;
using System.Threading.Tasks;

using Xamarin.Essentials;

using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.Utenze;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        #region Set
        #region Referti
        /// <summary>
        /// Download Allegato
        /// </summary>
        /// <param name="idAccettazione"></param>
        /// <param name="utente"></param>
        /// <returns></returns>
        public static async Task<Response<string>> SetDownloadAllegato(string idAccettazione, DatiUtenza utente)
        {
            Response<string> resposta = new Response<string>();
            // Paths that don't set a status keep 500; for example, a missing stored id returns 500
            // with ErroreLetturaUrl.
            resposta.stato = "500"; //setto una risposta generica che poi sovrascrivo in base a cosa faccio
            try
            {
                #region Controllo Connessione
                // Without a connection the method returns 503 straight away, before secure storage
                // is read.
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    resposta.stato = "503";
                    resposta.errore = Vocabolario.MessaggioConnessione;
                    return resposta;
                }
                #endregion
                // Both keys are read before either is checked, and the id is checked first, so
                // when both are missing the error reported is ErroreLetturaUrl.
                string maxId = await SecureStorage.GetAsync("cercaPerId").ConfigureAwait(true);
                string strutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(maxId))
                {
                    if (!string.IsNullOrWhiteSpace(strutturaPreferita))
                    {
                        // The ExpandoObject gives the body exactly two properties, idAccettazione
                        // and assistito.
                        dynamic dynamicJsonObjectByExpando = new ExpandoObject();
                        dynamicJsonObjectByExpando.idAccettazione = idAccettazione;
                        dynamicJsonObjectByExpando.assistito = utente;

                        // The call's reply is returned as it is, so its status replaces the
                        // default 500.
                        Response<string> response = await new Rest<object, string>().ConnessionePost(dynamicJsonObjectByExpando, maxId, strutturaPreferita).ConfigureAwait(true);
                        return response;
                    }
                    else
                    {
                        resposta.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                        return resposta;
                    }
                }
                else
                {
                    resposta.errore = Vocabolario.ErroreLetturaUrl;
                    return resposta;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including from the storage reads, shows an alert and leaves
                // status 500 with the generic message.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorCambioOperatore", true).ConfigureAwait(true);
                resposta.errore = Vocabolario.messaggioErroreGenerico;
            }

            // Only the catch path reaches this return.
            return resposta;
        }
        #endregion
        #endregion
    }
}
