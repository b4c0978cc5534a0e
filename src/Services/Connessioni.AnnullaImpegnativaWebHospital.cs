/*
 * Sends the user and the identifiers of one appointment to a URL kept in secure storage, and
 * returns the REST helper's response. The method checks connectivity first, then reads two stored
 * values that must both be non-blank before any request is built. Every failure path returns a
 * Response carrying a status code and a vocabulary message instead of throwing.
 */
using Com.OneSignal;
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.Models.ResponseConnessioni.PridaNex;
using AlleLin.Models.ResponseConnessioni.ASP;
using AlleLin.Models.ResponseConnessioni.Asp2009;
using AlleLin.Models.ResponseConnessioni.Asp4;
using AlleLin.Models.ResponseConnessioni.IxteTix;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.Utenze;
using System.Dynamic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        public static async Task<Response<string>> annullaImpegnativaWebHospital(Utenza utente, ResponseAppuntamenti appuntamento)
        {
            Response<string> response = new Response<string>();
            // Stays "500" on every error path except missing connectivity, so a blank stored value
            // or an exception all report 500.
            response.stato = "500";
            try
            {
                if (await ControlloConnessione().ConfigureAwait(true) == false)
                {
                    response.stato = "503";
                    response.errore = Vocabolario.MessaggioConnessione;
                    return response;
                }

                string url = await SecureStorage.GetAsync("annullaPrenotazioneAlpi").ConfigureAwait(true);
                // The value under "strutturaPreferita" is passed as the third argument of
                // ConnessionePost.
                string url2 = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    if (!string.IsNullOrWhiteSpace(url2))
                    {
                        dynamic paramentri = new ExpandoObject();

                        paramentri.assistito = utente;
                        paramentri.annoPrenotazione = appuntamento.annoPrenotazione;
                        paramentri.progCedolino = appuntamento.progCedolino;
                        // Only the first entry of appuntamenti is read; an empty or null list
                        // throws here and ends in the generic-error branch below.
                        paramentri.progPrenotazione = appuntamento.appuntamenti[0].progPrenotazione;
                        paramentri.reparto = appuntamento.appuntamenti[0].reparto;

                        Rest<dynamic, string> rest = new Rest<dynamic, string>();
                        // This response comes straight from the REST helper, so its stato and
                        // errore are set there, not by the default above.
                        var response2 = await rest.ConnessionePost(paramentri, url, url2).ConfigureAwait(true);
                        return response2;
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
            catch (System.Exception e)
            {
                // The alert is awaited before returning, so the caller receives the response only
                // after it has been shown.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorannullaImpegnativaWebHospital", true).ConfigureAwait(true);
                response.errore = Vocabolario.messaggioErroreGenerico;
                return response;
            }
        }
    }
}
