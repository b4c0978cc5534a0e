/*
 * Sends a payment-receipt request for one appointment and user to an address held in secure
 * storage, then passes the returned data to a file download. The method checks connectivity first.
 * It then reads the target URL and the preferred facility from SecureStorage and posts a dynamic
 * body built from the appointment fields plus the whole user object. The outcome is mapped into a
 * Response<bool> whose stato and errore report what happened.
 */
using System;
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.Models.ResponseConnessioni.PridaNex;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.StaticClass;
using AlleLin.Models.Utenze;
using Newtonsoft.Json;
using Refit;
using Xamarin.Essentials;
using ZXing;


namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        public static async Task<Response<bool>> InoltraRicevutaPagamentoAsync(ResponsePagamenti appuntamento, DatiUtenza utente)
        {

            // This default result (stato "500", data false) is returned, with only errore set,
            // when either stored value is blank or an exception is caught.
            Response<bool> risposta = new Response<bool>
            {
                stato = "500",
                data = false
            };
            try
            {

                bool riapriSessione = await ControlloConnessione().ConfigureAwait(true);

                // When ControlloConnessione returns false, the method stops with stato "503"
                // before reading storage or calling the network.
                if (!riapriSessione)
                {
                    risposta.stato = "503";
                    risposta.errore = Vocabolario.MessaggioConnessione;

                    return risposta;
                }


                string UrlRicevutaPagamento = await SecureStorage.GetAsync("inoltraRicevutaPagamento").ConfigureAwait(true);
                string StrutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                if (!string.IsNullOrWhiteSpace(UrlRicevutaPagamento))
                {
                    if (!string.IsNullOrWhiteSpace(StrutturaPreferita))
                    {
                        dynamic Dati = new System.Dynamic.ExpandoObject();
                        Dati.idTransazione = appuntamento.idTransazione;
                        Dati.nre = appuntamento.nre;
                        Dati.tipoDocumento = appuntamento.tipoDocumento;
                        Dati.annoDocumento = appuntamento.annoDocumento;
                        Dati.progDocumento = appuntamento.progDocumento;
                        Dati.assistito = utente;
                        var RestPost = new Rest<dynamic, string>();

                        // The preferred facility string goes to the post as the third argument,
                        // alongside the URL.
                        var result = await RestPost.ConnessionePost(Dati, UrlRicevutaPagamento, StrutturaPreferita).ConfigureAwait(true);
                        Response<bool> esito = new Response<bool>();
                        esito.errore = result.errore;
                        esito.stato = result.stato;
                        // Success depends only on errore being blank. stato is copied from
                        // whatever the post returned, so data true can come with any stato.
                        if (string.IsNullOrWhiteSpace(result.errore))
                        {
                            // The download runs before the method returns, using the string
                            // returned in result.data.
                            DownloadClass.downloadFile(result.data);
                            esito.data = true;
                        }
                        else
                        {
                            esito.data = false;
                        }
                        return esito;

                    }
                    else
                    {
                        risposta.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                    }
                }
                else
                {
                    risposta.errore = Vocabolario.ErroreLetturaUrl;
                }

                
            }
            catch (Exception ex)
            {
                // The exception message is shown to the user before the generic error text is set.
                // stato stays "500".
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorStampaRicevutaPagamento", true).ConfigureAwait(true);
                risposta.errore = Vocabolario.messaggioErroreGenerico;
            }
            return risposta;
        }

    }

   
}
