/*
 * Asks a remote service whether one or two codes have been taken in charge for a given user, and
 * returns the service's typed response. It first checks connectivity, then reads a token and a
 * host from secure storage, builds a dynamic payload and posts it through Rest.ConnessionePost.
 * Failures come back as status and error fields on the response instead of as exceptions.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.Prenotazione.FennoDex;
using AlleLin.Models.Utenze;
using Newtonsoft.Json.Linq;
using Refit;
using System;
using System.Dynamic;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        public static async Task<Response<ImpegnativaFennoDex>> VerificaPresaInCaricoFennoDex(string primoCodice, string secondoCodice, DatiUtenza Assistito)
        {
            Response<ImpegnativaFennoDex> resp = new Response<ImpegnativaFennoDex>();
            try
            {
                // Status 500 is the default, so the missing-token and exception paths below also
                // report 500.
                resp.stato = ((int)HttpStatusCode.InternalServerError).ToString();
                if (!await Connessioni.ControlloConnessione())
                {
                    resp.stato = ((int)HttpStatusCode.ServiceUnavailable).ToString();
                    resp.errore = Vocabolario.MessaggioConnessione;
                    return resp;
                }

                dynamic obj;

                // If the token is missing or blank, no request is made and ErroreLetturaUrl is
                // returned.
                string tokenKeyValue = await SecureStorage.GetAsync("Ricetta");
                if (!string.IsNullOrWhiteSpace(tokenKeyValue))
                {
                    obj = new ExpandoObject();
                    obj.nre = primoCodice.Trim();

                    //Se è presente la seconda impegnativa associo la seconda impegnativa passata per chiamare il WS
                    if (!string.IsNullOrWhiteSpace(secondoCodice))
                    {
                        // Both codes are trimmed and joined with no separator: " A1 " and "B2 "
                        // become "A1B2".
                        obj.nre += secondoCodice.Trim();

                        // The sar flag is false when two codes are sent and true when only one is
                        // sent.
                        obj.sar = false;
                    }
                    else
                    {
                        obj.sar = true;
                    }

                    obj.assistito = (Utenza)Assistito;

                    Rest<dynamic, ImpegnativaFennoDex> service = new Rest<dynamic, ImpegnativaFennoDex>();

                    string host = await SecureStorage.GetAsync("strutturaPreferita");
                    // The service's response is returned as is, and resp is discarded.
                    Response<ImpegnativaFennoDex> respAdapter = await service.ConnessionePost(obj, tokenKeyValue, host).ConfigureAwait(true);

                    return respAdapter;
                }
                else
                {
                    resp.errore = Vocabolario.ErroreLetturaUrl;
                    resp.data = null;
                    return resp;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a null primoCodice, shows an alert before the generic
                // error is returned.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, $"errorPresaInCarico - Asl", true);
                resp.errore = Vocabolario.messaggioErroreGenerico;
                resp.data = null;
                return resp;
            }
        }
    }
}
