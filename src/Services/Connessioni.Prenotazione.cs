/*
 * Books an appointment by sending a receipt request built from the appointment data, then
 * downloading the file named in the reply. Prenotazione reads two values from SecureStorage, posts
 * them with a dynamic payload through Rest.ConnessionePost, and maps the outcome into a
 * Response<bool>. Success gives data true, while a server error, a missing stored value or an
 * exception returns an error message instead.
 */
namespace AlleLin.Services
{
    using System;
    using System.Dynamic;
    using System.Threading.Tasks;
    using AlleLin.Models;
    using AlleLin.Models.ResponseConnessioni.WebHospital;
    using AlleLin.Models.StaticClass;
    using AlleLin.Models.Utenze;
    using Microsoft.CSharp.RuntimeBinder;
    using Newtonsoft.Json;
    using Syncfusion.Pdf;
    using Xamarin.Essentials;

    /// <summary>
    /// Servizi per la gestione delle connessioni.
    /// </summary>
    public static partial class Connessioni
    {
        /// <summary>
        /// La funzione per la prenotazione
        /// </summary>
        /// <param name="assistito">I dati dell'assistito</param>
        /// <param name="appuntamento">I dati dell'appuntamento da prenotare</param>
        /// <returns>Restituisce una risposta di tipo booleano</returns>
        public static async Task<Response<bool>> Prenotazione(Utenza assistito, ResponseAppuntamenti appuntamento)
        {
            // Preset to "500" so each failure path that does not copy a status from the server
            // reports 500.
            var risposta = new Response<bool>() { stato = "500" };
            try
            {
                var stampaInvioRicevuta = new PdfDocument();
                var shareTemplateFile = await SecureStorage.GetAsync("stampaInvioRicevuta").ConfigureAwait(true);
                var strutturaDiRiferimento = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                // If either stored value is missing or whitespace, no request is sent and the
                // error for reading the preferred structure is returned.
                if (!string.IsNullOrWhiteSpace(shareTemplateFile) && !string.IsNullOrWhiteSpace(strutturaDiRiferimento))
                {
                    // An ExpandoObject lets medico be left out of the payload entirely when it is
                    // blank.
                    dynamic invioRicevuta = new ExpandoObject();
                    invioRicevuta.nre = appuntamento.nre;
                    invioRicevuta.dataDiPrenotazione = appuntamento.dataDiPrenotazione;
                    invioRicevuta.assistito = assistito;
                    invioRicevuta.appuntamenti = appuntamento.appuntamenti;
                    invioRicevuta.importo = appuntamento.importo;
                    invioRicevuta.tipoPrenotazione = appuntamento.tipoPrenotazione;
                    if (!string.IsNullOrWhiteSpace(appuntamento.medico))
                    {
                        invioRicevuta.medico = appuntamento.medico;
                    }

                    var rest = new Rest<dynamic, string>();
                    var response = await rest.ConnessionePost(invioRicevuta, shareTemplateFile, strutturaDiRiferimento).ConfigureAwait(true);
                    // A blank errore counts as success, whatever the stato.
                    if (string.IsNullOrWhiteSpace(response.errore))
                    {
                        // A fresh Response is used so the "500" preset on risposta is not carried
                        // into a success.
                        Response<bool> result = new Response<bool>();
                        // True is returned only after downloadFile completes without throwing.
                        await DownloadClass.downloadFile(response.data);
                        result.data = true;
                        return result;
                    }
                    else
                    {
                        risposta.errore = response.errore;
                        risposta.stato = response.stato;
                        return risposta;
                    }
                }
                else
                {
                    risposta.errore = AlleLin.Models.ClasseVocabolario.Vocabolario.ErroreLetturaStrutturaPreferita;
                    return risposta;
                }
            }
            catch (Exception e)
            {
                // After the alert, execution falls through to the generic error below.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorScaricaCedolinoWebHospital", true).ConfigureAwait(true);
            }

            risposta.errore = AlleLin.Models.ClasseVocabolario.Vocabolario.messaggioErroreGenerico;
            return risposta;
        }
    }
}
