/*
 * Sends an appointment list to a remote service and downloads the file it returns, reporting the
 * outcome as a Response<bool>. Two values are read from SecureStorage first, and both must be
 * non-blank before the POST is made. The response's data payload is passed to DownloadClass. Any
 * exception is shown through DisplayAlertStatic and turned into a generic error.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.StaticClass;
using System;
using System.Dynamic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Syncfusion.Pdf;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        
        public static async Task<Models.Response<bool>> ScaricaCedolinoAsl(Models.ResponseConnessioni.PridaNex.ResponseAppuntamentiPridaNex appuntamento)
        {
            var result = new Models.Response<bool>();
            // Starts as "500" so every failure path that doesn't get a status from the service
            // returns with this one.
            result.stato = "500";
            try
            {
                PdfDocument doc = new PdfDocument();
                var stampaInvioRicevuta = await SecureStorage.GetAsync("stampaInvioRicevuta").ConfigureAwait(true);
                var dati = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(stampaInvioRicevuta))
                {
                    if (!string.IsNullOrWhiteSpace(dati))
                    {
                        dynamic body = new ExpandoObject();
                        // The request body holds only the appointments collection from the given
                        // argument.
                        body.appuntamenti = appuntamento.appuntamenti;
                        Rest<object, string> r = new Rest<object, string>();
                        // Both stored values are passed along with the body, and the reply is then
                        // checked for an error text and a data payload.
                        var resultJson = await r.ConnessionePost(body, stampaInvioRicevuta, dati).ConfigureAwait(true);

                        // A blank error counts as success, so the data is downloaded before true
                        // is returned in a fresh response.
                        if (string.IsNullOrWhiteSpace(resultJson.errore))
                        {
                            var risultato = new Models.Response<bool>();
                            await DownloadClass.downloadFile(resultJson.data);
                            risultato.data = true;
                            return risultato;
                        }
                        else
                        {
                            // The service's own error text and status replace the default "500".
                            result.errore = resultJson.errore;
                            result.stato = resultJson.stato;
                            return result;
                        }
                    }
                    else
                    {
                        result.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                        return result;
                    }

                }
                else
                {
                    result.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                    return result;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from storage, the request or the download land here, and the method
                // then falls through to return result with the generic message.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorScaricaCedolinoAsl", true).ConfigureAwait(true);
                result.errore = Vocabolario.messaggioErroreGenerico;
            }
            return result;
        }
    }
}
