/*
 * Posts a confirmation that a CyriDex appointment has moved, sending the patient with the old and
 * new appointment, and returns a Response<String> whose stato string reports the outcome. It first
 * checks connectivity, then reads the endpoint URL and preferred structure id from secure storage,
 * and only then posts. Any exception raises an alert and becomes a generic error response.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni.FennoDex;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.Utenze;
using Newtonsoft.Json;
using Refit;
using Xamarin.Essentials;


namespace AlleLin.Services
{
    /// <summary>
    /// Class Connessioni.
    /// </summary>
    public static partial class Connessioni
    {

        /// <summary>
        /// Conferma lo spostamento delle prestazioni sul server della CyriDex.
        /// </summary>
        /// <param name="assistito">The assistito.</param>
        /// <param name="appuntamentoOld">The appuntamento old.</param>
        /// <param name="appuntamentoNew">The appuntamento new.</param>
        /// <returns>Task&lt;Response&lt;System.String&gt;&gt;.</returns>
        static public async Task<Response<String>> ConfermaSpostamentoCyriDex(Utenza assistito, ResponseAppuntamentiCyriDex appuntamentoOld, ResponseSpostamentoPrimaDispCyriDex appuntamentoNew)
        {
            var responseConfermaSpostamento = new Response<String>();
            // Defaulting to "500" lets the missing-URL branch and the catch block report failure
            // without setting stato themselves.
            responseConfermaSpostamento.stato = "500";
            try
            {
                //se non esiste una connessione internet emetto un errore così lo caccio in maschera
                if (!(await ControlloConnessione().ConfigureAwait(true)))
                {
                    // "503" marks missing connectivity apart from other failures, and the method
                    // returns before touching secure storage.
                    responseConfermaSpostamento.stato = "503";
                    responseConfermaSpostamento.errore = Vocabolario.MessaggioConnessione;
                    return responseConfermaSpostamento;
                }

                // A null, empty or whitespace URL skips the request entirely.
                var confermaSpostamento = await SecureStorage.GetAsync("confermaSpostamento").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(confermaSpostamento))
                {
                    // The payload is built dynamically with the members assistito, prestazioneOld
                    // and prestazioneNew.
                    dynamic myObject = new System.Dynamic.ExpandoObject();
                    myObject.assistito = assistito;
                    myObject.prestazioneOld = appuntamentoOld;
                    myObject.prestazioneNew = appuntamentoNew;
                    Rest<object, string> reqBin = new Rest<object, string>();
                    // The preferred structure id goes to ConnessionePost as its third argument,
                    // next to the URL.
                    var idHOspedale = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                    var risposta = (dynamic)await reqBin.ConnessionePost(myObject, confermaSpostamento, idHOspedale).ConfigureAwait(true);
                    // This replaces the whole response object, so the "500" default no longer
                    // applies and the caller sees whatever ConnessionePost returned.
                    responseConfermaSpostamento = risposta;
                }
                else
                {
                    // stato stays "500" here.
                    responseConfermaSpostamento.errore = Vocabolario.ErroreLetturaUrl;
                    responseConfermaSpostamento.data = null;
                }
                return responseConfermaSpostamento;
            }
            catch (Exception ex)
            {
                //avviso lo sviluppatore
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorConfermaSpostamentoWebHospital", true).ConfigureAwait(true);
                // stato is left as it was, so a failure before the response is replaced still
                // reports "500".
                responseConfermaSpostamento.errore = Vocabolario.messaggioErroreGenerico;
                responseConfermaSpostamento.data = null;

                return responseConfermaSpostamento;
            }
        }
    }
}
