/*
 * Sends two requests to a remote booking service: one confirms that an appointment moves to a new
 * slot, the other loads a prescription by two codes. Both methods follow the same steps. The
 * result starts as status "500", and a failed connectivity check returns "503" with the connection
 * message. The endpoint URL is read from SecureStorage under a fixed key, the payload is built as
 * an ExpandoObject and posted through Rest, and any exception shows an alert and returns a generic
 * error.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.Prenotazione;
using AlleLin.Models.Prenotazione.WebHospital;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.Utenze;
using Newtonsoft.Json;
using Plugin.StoreReview;
using System;
using System.Dynamic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {

        public static async Task<Response<string>> confermaSpostamentoAppuntamento(ResponseAppuntamenti appuntamentoOld, primaDisponibilita appuntamentoNew)
        {
            Response<string> result = new Response<string>();
            // Stays "500" unless the post replaces the result, so a missing URL also reports 500
            // together with the URL-read error.
            result.stato = "500";
            try
            {

                //controlliamo se siamo o meno connessi e restituiamo il risultato al parent
                bool controllo = await Connessioni.ControlloConnessione().ConfigureAwait(true);
                if (!controllo)
                {
                    result.stato = "503";
                    result.errore = Vocabolario.MessaggioConnessione;
                    return result;
                }

                // The endpoint URL comes from storage, not from code; an empty or blank value ends
                // the call without sending any request.
                string contiene = await SecureStorage.GetAsync("confermaSpostamento").ConfigureAwait(true);

                if (!string.IsNullOrWhiteSpace(contiene))
                {
                    dynamic Assistito = new ExpandoObject();

                    Assistito.codiceAssistito = appuntamentoOld.codiceAssistito;
                    Assistito.nomeAssistito = appuntamentoOld.nomeAssistito;
                    Assistito.cognomeAssistito = appuntamentoOld.cognomeAssistito;
                    Assistito.appuntamentoNuovo = appuntamentoNew;
                    // Only the first appointment of the old booking is sent; an empty list throws
                    // here and the catch block returns the generic error.
                    Assistito.appuntamentoVecchio = appuntamentoOld.appuntamenti[0];

                    Rest<dynamic, string> a = new Rest<dynamic, string>();

                    // The stored preferred facility is passed as the third argument of the post,
                    // and the Rest result is returned unchanged, replacing the local result.
                    return await a.ConnessionePost(Assistito, contiene, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true);

                }
                else
                {
                    result.errore = Vocabolario.ErroreLetturaUrl;
                    result.data = null;
                }
                return result;

            }
            catch (Exception ex)
            {
                // The second argument tags the alert with this operation's name, so the same
                // helper can report errors from many calls.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorConfermaSpostamentoWebHospital", true).ConfigureAwait(true);
                result.errore = Vocabolario.messaggioErroreGenerico;
                result.data = null;
                return result;
            }

        }


        public static async Task<Response<ImpegnativaWebHospital>> CaricaImpegnativa(string primoCodice, string secondoCodice, DatiUtenza Assistito)
        {

            Response<ImpegnativaWebHospital> result = new Response<ImpegnativaWebHospital>();
            result.stato = "500";
            try
            {
                //controlliamo se siamo o meno connessi e restituiamo il risultato al parent
                bool controllo = await Connessioni.ControlloConnessione().ConfigureAwait(true);
                if (!controllo)
                {
                    result.stato = "503";
                    result.errore = Vocabolario.MessaggioConnessione;
                    return result;
                }

                string contiene = "";

                contiene = await SecureStorage.GetAsync("prenotazioneImpegnativaCaricaImpegnativa").ConfigureAwait(true);

                // A missing URL returns early, keeping status "500" with the URL-read error.
                if (string.IsNullOrWhiteSpace(contiene))
                {
                    result.errore = Vocabolario.ErroreLetturaUrl;
                    result.data = null;
                    return result;
                }

                dynamic Letture = new ExpandoObject();
                Letture.Assistito = Assistito;
                Letture.primoCodice = primoCodice;
                Letture.secondoCodice = secondoCodice;

                Rest<dynamic, ImpegnativaWebHospital> rs = new Rest<dynamic, ImpegnativaWebHospital>();
                // Unlike the move request, no preferred facility is passed here, only null; the
                // post's result fully replaces the local one.
                result = await rs.ConnessionePost(Letture, contiene, null).ConfigureAwait(true);
                return result;

            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "prenotazioneImpegnativaCaricaImpegnativa", true).ConfigureAwait(true);
                result.errore = Vocabolario.messaggioErroreGenerico;
                result.data = null;
                return result;
            }
        }

    }
}
