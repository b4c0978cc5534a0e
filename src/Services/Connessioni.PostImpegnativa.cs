/*
 * Sends a request built from one or two codes and an assisted person's data through a generic REST
 * POST and returns the resulting ImpegnativaAsl response. It first checks connectivity, then reads
 * the stored "Ricetta" and "strutturaPreferita" values. When the request can't be attempted or
 * throws, it answers with a locally built response instead.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.Prenotazione;
using AlleLin.Models.Prenotazione.Asl;
using AlleLin.Models.Utenze;
using Refit;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        public static async Task<Response<ImpegnativaAsl>> ConnessionePostImpegnativa(string primoCodice, string secondoCodice, DatiUtenza Assistito)
        {
            // Status starts at "500", so the missing-value branch and the catch return it with
            // only the error text set.
            var resultResponse = new Response<ImpegnativaAsl> { stato = "500", };

            try
            {
                bool controlloConnessione = await ControlloConnessione().ConfigureAwait(true);

                // No connection returns "503" before secure storage is read.
                if (controlloConnessione == false)
                {
                    resultResponse.stato = "503";
                    resultResponse.errore = Vocabolario.MessaggioConnessione;

                    return resultResponse;
                }

                var ricetta = await SecureStorage.GetAsync("Ricetta").ConfigureAwait(true);

                // A blank or absent "Ricetta" value stops the request from being sent.
                if (!string.IsNullOrWhiteSpace(ricetta))
                {
                    dynamic datiRichiesta = new System.Dynamic.ExpandoObject();

                    datiRichiesta.nre = primoCodice.Trim();

                    // A second code is appended to the first, e.g. "AB" and " 12" give "AB12" with
                    // sar false; without it, sar is true.
                    if (!string.IsNullOrWhiteSpace(secondoCodice))
                    {
                        datiRichiesta.nre += secondoCodice.Trim();

                        datiRichiesta.sar = false;
                    }
                    else
                    {
                        datiRichiesta.sar = true;
                    }

                    datiRichiesta.assistito = (Utenza)Assistito;

                    Rest<object, ImpegnativaAsl> connessione = new Rest<object, ImpegnativaAsl>();

                    // The stored "Ricetta" value and the "strutturaPreferita" value are passed
                    // along with the request.
                    var postImpegnativa = await connessione.ConnessionePost(datiRichiesta, ricetta, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true);

                    return postImpegnativa;
                }
                else
                {
                    resultResponse.errore = Vocabolario.ErroreLetturaUrl;
                    resultResponse.data = null;

                    return resultResponse;
                }
            }
            catch (Exception ex)
            {
                // The alert is awaited before the generic error response is returned.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorPresaInCarico - Asl", true).ConfigureAwait(true);

                resultResponse.errore = Vocabolario.messaggioErroreGenerico;
                resultResponse.data = null;

                return resultResponse;
            }
        }
    }
}
