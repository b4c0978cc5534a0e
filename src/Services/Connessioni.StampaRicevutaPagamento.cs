/*
 * Asks a server for an appointment's payment receipt and downloads the file it returns. It first
 * checks connectivity, then reads the endpoint URL and the preferred facility id from
 * SecureStorage. It posts the payment type and the first appointment's identifiers to that URL.
 * The returned data goes to DownloadClass only when the server sends no error text.
 */
using Newtonsoft.Json;
using System;
using System.Dynamic;
using System.Net.Http;
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni.PridaNex;
using AlleLin.Models.StaticClass;
using Xamarin.Essentials;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        public static async Task<Response<bool>> ConnessioneStampaRicevutaPagamento(ResponseAppuntamentiPridaNex appuntamento)
        {
            // Default failure result: every path except the no-connection one returns status "500"
            // with false, changing only errore.
            Response<bool> data = new Response<bool>()
            {
                stato = "500",
                data = false
            };
            try
            {
                bool isConnection = await ControlloConnessione().ConfigureAwait(true);

                if (!isConnection)
                {
                    data.stato = "503";
                    data.errore = Vocabolario.MessaggioConnessione;
                    return data;
                }
                string url = await SecureStorage.GetAsync("inoltraRicevutaPagamento").ConfigureAwait(true);
                string idStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                // The URL is checked before the facility id, so when both are missing only the URL
                // error is reported.
                if (!String.IsNullOrWhiteSpace(url))
                {
                    if (!String.IsNullOrWhiteSpace(idStruttura))
                    {
                        dynamic user = new ExpandoObject();
                        user.tipoPagamento = appuntamento.tipoPagamento;
                        // Only the first appointment's fields are sent; an empty list or null
                        // argument throws here and ends in the catch block's generic error.
                        user.idAccettazione = appuntamento.appuntamenti[0].idAccettazione;
                        user.idStruttura = appuntamento.appuntamenti[0].idStruttura;
                        user.progressivoImpegnativa = appuntamento.appuntamenti[0].progressivoImpegnativa;
                        var service = new Rest<dynamic, string>();
                        var response = await service.ConnessionePost(user, url, idStruttura).ConfigureAwait(true);
                        // Only the server's error text is copied, so stato keeps its default
                        // here.
                        Response<bool> risultato = new Response<bool>()
                        {
                            errore = response.errore
                        };
                        if (String.IsNullOrWhiteSpace(response.errore))
                        {
                            // An empty or whitespace error string counts as success, so
                            // response.data is handed to the download.
                            DownloadClass.downloadFile(response.data);
                            risultato.data = true;
                            return risultato;
                        }
                        risultato.data = false;
                        return risultato;
                    }

                    data.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                    return data;
                }

                data.errore = Vocabolario.ErroreLetturaUrl;
                return data;
            }
            catch (Exception e)
            {
                // An alert is shown before the generic error result is returned.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorStampaRicevutaPagamento", true).ConfigureAwait(true);
                data.errore = Vocabolario.messaggioErroreGenerico;
                return data;
            }
        }

    }
}
