/*
 * Asks a server for an appointment's receipt and downloads the file it returns. The endpoint and
 * preferred structure are read from secure storage, and a bool response reports whether the
 * download happened, with an error and status otherwise.
 */
using System;
using System.Dynamic;
using System.Threading.Tasks;
using Syncfusion.Pdf;
using Xamarin.Essentials;
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni.FennoDex;
using AlleLin.Models.Utenze;
using AlleLin.Models.StaticClass;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        public async static Task<Response<bool>> StampaRicevutaServer(ResponseAppuntamentiCyriDex appuntamento, Utenza assistito)
        {
            // The status "500" stays when the stored settings are missing or an exception is
            // caught; a server error replaces it.
            Response<bool> rispostaServer = new Response<bool>
            {
                stato = "500"
            };

            try
            {
                PdfDocument pdf = new PdfDocument();

                string stampaInvioRicevuta = await SecureStorage.GetAsync("stampaInvioRicevuta").ConfigureAwait(true);
                string strutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                // Both stored values must be non-blank, or no request is made and a vocabulary
                // error is returned.
                if (!string.IsNullOrWhiteSpace(stampaInvioRicevuta) && !string.IsNullOrWhiteSpace(strutturaPreferita))
                {
                    dynamic inputVariabili = new ExpandoObject();
                    inputVariabili.idTransazione = appuntamento.idTransazione;
                    inputVariabili.codiceFiscale = assistito.codiceFiscale;
                    dynamic risposta = await new Rest<object, string>().ConnessionePost(inputVariabili, stampaInvioRicevuta, strutturaPreferita).ConfigureAwait(true);

                    // A blank error field means success, and the response's data is handed to the
                    // download.
                    if (string.IsNullOrWhiteSpace(risposta.errore))
                    {
                        // A new response is built, so the "500" status is not carried over on
                        // success.
                        Response<bool> rispostaOk = new Response<bool>();
                        await DownloadClass.downloadFile(risposta.data);
                        rispostaOk.data = true;
                        return rispostaOk;
                    }

                    rispostaServer.errore = (string)risposta.errore;
                    rispostaServer.stato = (string)risposta.stato;
                }
                else
                {
                    rispostaServer.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                }
            }
            catch (Exception ex)
            {
                // An alert with the exception message is shown before the generic error is set.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorScaricaCedolinoWebHospital", true).ConfigureAwait(true);
                rispostaServer.errore = Vocabolario.messaggioErroreGenerico;
            }

            return rispostaServer;
        }
    }
}
