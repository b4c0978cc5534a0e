/*
 * Cancels an appointment by posting a payload built from the user and appointment data to an
 * endpoint whose setting is read from secure storage. It checks connectivity first, then reads two
 * stored settings and stops with an error message if either is missing. Failures come back as a
 * Response carrying a status code and a message rather than as exceptions.
 */
using Com.OneSignal;
using AlleLin.Models;
using System;
using System.Dynamic;
using System.Net.Http;
using System.Threading.Tasks;
using Syncfusion.XForms.PopupLayout;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Essentials;
using AlleLin.Models.Utenze;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni.FennoDex;
using Refit;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        /// <summary>
        /// Every path returns a Response, so callers should check its status and not expect an
        /// exception.
        /// </summary>
        public static async Task<Response<string>> Annullamento(Utenza utente, ResponseAppuntamentiCyriDex appuntamento)
        {
            var response = new Response<string>();
            // Status stays "500" for a missing setting or an exception; only the offline case
            // changes it, to "503".
            response.stato = "500";

            try
            {
                // Runs before any storage read, so an offline device gets 503 and no request is
                // built.
                if ((await ControlloConnessione().ConfigureAwait(true)) == false)
                {
                    response.stato = "503";
                    response.errore = Vocabolario.MessaggioConnessione;
                    return response;
                }

                // Passed to ConnessionePost as its second argument; an empty or whitespace value
                // ends with ErroreLetturaUrl.
                var nre = await SecureStorage.GetAsync("annullaImpegnativa").ConfigureAwait(true);

                var strutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                if (!string.IsNullOrWhiteSpace(nre))
                {
                    if (!string.IsNullOrWhiteSpace(strutturaPreferita))
                    {
                        dynamic impegnativa = new ExpandoObject();
                        impegnativa.assistito = utente;
                        impegnativa.nre = appuntamento.nre;
                        impegnativa.idTransazione = appuntamento.idTransazione;
                        impegnativa.appuntamenti = appuntamento.appuntamenti;

                        // The result is returned as ConnessionePost produced it, including its own
                        // status.
                        var chiamata = new Rest<object, string>().ConnessionePost(impegnativa, nre, strutturaPreferita).ConfigureAwait(true);

                        return await chiamata;
                    }
                    else
                    {
                        response.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                        return response;
                    }
                }
                else
                {
                    response.errore = Vocabolario.ErroreLetturaUrl;
                    return response;
                }
            }
            catch (Exception ex)
            {
                // The alert is shown before the generic error is returned, with the exception text
                // and a fixed tag.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorannullaImpegnativaWebHospital", true).ConfigureAwait(true);
                response.errore = Vocabolario.messaggioErroreGenerico;
                return response;
            }
        }
    }
}
