/*
 * Cancels a referral's appointments with a web POST. The WebHospital path checks connectivity,
 * then reads two values from secure storage, builds a dynamic payload of patient, nre and
 * appointments, and returns the server's response. On its failure paths it returns a Response
 * preset to status 500 with an error message, except when the device is offline, which gives 503.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.Utenze;
using Newtonsoft.Json;
using System;
using System.Dynamic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        public static async Task<Response<string>> annullaImpegnativaWebHospital(Utenza utente, ResponseAppuntamenti appuntamento)
        {
            // Preset to "500" so early returns and the catch report failure unless overwritten;
            // only the offline branch changes the status.
            var e = new Response<string>
            {
                stato = "500"
            };
            try
            {
                var isConnected = await ControlloConnessione().ConfigureAwait(true);
                if (!isConnected)
                {
                    e.stato = "503";
                    e.errore = Vocabolario.MessaggioConnessione;
                    return e;
                }
                // Both values are read before either is checked; the first one that is empty or
                // whitespace decides the error message.
                var token = await SecureStorage.GetAsync("annullaImpegnativa").ConfigureAwait(true);
                var struttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(token))
                {
                    if (!string.IsNullOrWhiteSpace(struttura))
                    {
                        // The ExpandoObject gets the fields assistito, nre and appuntamenti, and
                        // it is posted as the request body.
                        dynamic data = new ExpandoObject();
                        data.assistito = utente;
                        data.nre = appuntamento.nre;
                        data.appuntamenti = appuntamento.appuntamenti;
                        var annulla = new Rest<dynamic, string>();
                        // The Rest result is returned unchanged, so its status and error come from
                        // that call, not from e.
                        var annultask = await annulla.ConnessionePost(data, token, struttura).ConfigureAwait(true);
                        return annultask;
                    }
                    else
                    {
                        e.errore = Vocabolario.ErroreLetturaStrutturaPreferita;
                        return e;
                    }
                }
                else
                {
                    e.errore = Vocabolario.ErroreLetturaUrl;
                    return e;
                }
            }
            catch (Exception r)
            {
                // The exception message is shown to the user, then the generic error is set; the
                // status stays 500.
                await DisplayAlertStatic.DisplayAllertCatch(r.Message, "errorannullaImpegnativaWebHospital", true).ConfigureAwait(true);
                e.errore = Vocabolario.messaggioErroreGenerico;
            }
            return e;

        }

        public static async Task<Response<bool>> annullaImpegnativaFococilitymed(ResponseAppuntamenti appuntamento, Utenza assistito)
        {
            var e = new Response<bool>
            {
                stato = "500"
            };
            try
            {
                var token = await SecureStorage.GetAsync("annullaImpegnativaFM").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(token))
                {
                    dynamic data = new ExpandoObject();
                    data.prenotazioni = appuntamento.prenotazioni;
                }
            }
            catch (Exception)
            {
            }
            e.errore = Vocabolario.messaggioErroreGenerico;
            return e;
        }
    }
}
