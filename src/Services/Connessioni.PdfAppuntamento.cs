/*
 * Requests an appointment receipt for an assisted person from a remote service and passes the
 * returned data to a download helper. Two values read from secure storage gate the request and are
 * passed to the POST, so nothing is sent unless both are set. Every failure path returns a
 * Response with errore filled in, while success returns a separate Response with data true.
 */
using System;
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.Utenze;
using AlleLin.Models.ResponseConnessioni.Asl;
using AlleLin.Models.ClasseVocabolario;
using Xamarin.Essentials;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Dynamic;
using Refit;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.Models.StaticClass;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Parsing;
using System.Linq.Expressions;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
    

        public static async Task<Response<bool>> inserisciPdfAppuntamento(Utenza assistito, ResponseAppuntamentiAsl appuntamento) 
        {
            Response<bool> response = new Response<bool>();
            // Default status for the missing-settings and exception paths; only the remote-error
            // branch replaces it.
            response.stato = "500";
            try
            {
                var document = new PdfDocument();

                var stampaInvioRicevuta = await SecureStorage.GetAsync("stampaInvioRicevuta").ConfigureAwait(true);
                var strutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                // Both stored values must be non-blank; a key never saved yields null and lands in
                // the else branch.
                if(!string.IsNullOrWhiteSpace(stampaInvioRicevuta) && !string.IsNullOrWhiteSpace(strutturaPreferita))
                {
                    // The request body carries only the fiscal code and the appointment's
                    // transaction id.
                    dynamic x = new ExpandoObject();
                    x.codiceFiscale = assistito.codiceFiscale;
                    x.idTransazione = appuntamento.idTransazione;

                    Rest<object, string> rest = new Rest<object, string>();

                    var result2 = await rest.ConnessionePost(x, stampaInvioRicevuta, strutturaPreferita).ConfigureAwait(true);

                    // A blank errore counts as success whatever stato the call returned.
                    if (string.IsNullOrWhiteSpace(result2.errore))
                    {
                        // A fresh Response is returned, so the "500" default set above does not
                        // carry over.
                        Response<bool> responseDownload = new Response<bool>();

                        await DownloadClass.downloadFile(result2.data);

                        responseDownload.data = true;
                        return responseDownload;
                    }
                    else
                    {
                        response.errore = result2.errore;
                        response.stato = result2.stato;
                        return response;
                    }
                }
                else
                {
                    response.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                    return response;
                }

                
            }
            catch (Exception ex)
            {
                // The real exception message goes only to the alert; the caller gets the generic
                // message.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorScaricaCedolinoAsl", true).ConfigureAwait(true);
                response.errore = Vocabolario.messaggioErroreGenerico;
                return response;
            }
        }

    }
}
