/*
 * Asks a web service for the next free slots to move a patient's appointment to. It checks
 * connectivity and reads the service URL and the preferred facility from secure storage. It then
 * bundles the patient, the old appointment and the new one into one dynamic payload and posts it
 * through the generic Rest helper. Failures are reported in the returned Response, through stato
 * and errore.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni.FennoDex;
using AlleLin.Models.Utenze;
using Syncfusion.Pdf.Parsing;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        public static async Task<Response<List<ResponsePrimaDisponibilitaFennoDex>>> ProssimaDisponibilitaSpostamCyriDex(Utenza assistito, ResponseAppuntamentiCyriDex appuntamentoOld, ResponseSpostamentoPrimaDispCyriDex appuntamentoNew, string dataRicerca)
        {
            // This starts as "500", so a path that returns this object without setting its own
            // code reports a generic failure. The missing-URL branch relies on this.
            var risposta = new Response<List<ResponsePrimaDisponibilitaFennoDex>>
            {
                stato = "500"
            };
            try
            {

                // When offline, it returns "503" with the connection message before reading
                // storage or calling the network.
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    risposta.stato = "503";
                    risposta.errore = Vocabolario.MessaggioConnessione;
                    return risposta;
                }
                string urlServizioWeb = "";

                urlServizioWeb = await SecureStorage.GetAsync("spostamentoProssimaDisp").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(urlServizioWeb))
                {
                    var rest = new Rest<object, List<ResponsePrimaDisponibilitaFennoDex>>();
                    dynamic utenzaAppuntamento = new ExpandoObject();
                    utenzaAppuntamento.assistito = assistito;
                    utenzaAppuntamento.prestazioneOld = appuntamentoOld;
                    utenzaAppuntamento.prestazioneNew = appuntamentoNew;

                    DateTime oggi = DateTime.Now;

                    CultureInfo culture = new CultureInfo("it-IT");

                    // With no search date given, the date becomes the day after the first proposed
                    // appointment, in dd/MM/yyyy. For example, a dataAppuntamento on the 14th,
                    // parsed with it-IT, gives the 15th. If that field is blank, dataRicerca stays
                    // empty.
                    if (string.IsNullOrWhiteSpace(dataRicerca))
                    {
                        if (!string.IsNullOrWhiteSpace(appuntamentoNew.appuntamenti[0].dataAppuntamento))
                        {
                            oggi = DateTime.Parse(appuntamentoNew.appuntamenti[0].dataAppuntamento, culture);

                            DateTime domaniDataAppuntamento = oggi.AddDays(1);

                            dataRicerca = domaniDataAppuntamento.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

                        }
                    }

                    var struttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                    // The helper's response is returned unchanged, so its stato and errore replace
                    // the defaults built here.
                    var risposta2 = await rest.ConnessionePost(utenzaAppuntamento, urlServizioWeb, struttura, dataRicerca).ConfigureAwait(true);
                    return risposta2;

                }
                else
                {
                    risposta.errore = Vocabolario.ErroreLetturaUrl;
                    risposta.data = null;
                    return risposta;

                }
            }
            catch (Exception e)
            {

                // Any exception, such as an unparsable date or an empty appuntamenti list, shows
                // an alert and then returns the generic error with null data.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorProssimaDisponibilitaSpostamentoWebHospital", true).ConfigureAwait(true);
                risposta.errore = Vocabolario.messaggioErroreGenerico;
                risposta.data = null;
                return risposta;
            }

        }
    }
}
