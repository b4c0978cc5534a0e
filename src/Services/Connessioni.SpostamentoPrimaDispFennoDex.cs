/*
 * Asks a remote service for the first free slots after an existing appointment, so that
 * appointment can be moved. It checks connectivity, reads the endpoint and the preferred structure
 * from secure storage, and posts the user and appointment with the day after that appointment.
 * Every failure path returns a Response whose stato holds an HTTP-style code.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.ResponseConnessioni.FennoDex;
using AlleLin.Models.Utenze;
using Refit;
using Xamarin.Essentials;
using static AlleLin.Models.ClasseVocabolario.Vocabolario;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        public static async Task<Response<List<ResponsePrimaDisponibilitaFennoDex>>> ConnessioneSpostamentoPrimaDispFennoDex(Utenza assistito, ResponseAppuntamentiCyriDex prestazione)
        {
            try
            {
                // Starts as "500" so the missing-URL branch keeps a generic failure code without
                // setting it again.
                Response<List<ResponsePrimaDisponibilitaFennoDex>> sRes = new Response<List<ResponsePrimaDisponibilitaFennoDex>>
                {
                    stato = "500"
                };

                bool connessionePresente = await ControlloConnessione().ConfigureAwait(true);
                // With no connection the call stops before storage or network access and reports
                // "503".
                if (!connessionePresente)
                {
                    sRes.stato = "503";
                    sRes.errore = MessaggioConnessione;
                    return sRes;
                }

                var Url = await SecureStorage.GetAsync("spostamentoPrimaDisp").ConfigureAwait(true);

                // A missing, empty or whitespace-only stored URL goes to the else branch.
                if (!string.IsNullOrWhiteSpace(Url))
                {
                    Rest<object, List<ResponsePrimaDisponibilitaFennoDex>> rest = new Rest<object, List<ResponsePrimaDisponibilitaFennoDex>>();

                    dynamic parameters = new ExpandoObject();
                    parameters.assistito = assistito;
                    parameters.prestazione = prestazione;
                    var dataDomani = DateTime.Now;
                    CultureInfo provider = new CultureInfo("it-IT");
                    // Only the first appointment's date is used, parsed with Italian culture (day
                    // before month); if it is blank, today is used instead. An empty appuntamenti
                    // list throws here and ends in the catch block.
                    if (!string.IsNullOrWhiteSpace(prestazione.appuntamenti[0].dataAppuntamento))
                        dataDomani = DateTime.Parse(prestazione.appuntamenti[0].dataAppuntamento, provider);

                    // The search starts the day after, so the last day of a month rolls into the
                    // next month.
                    dataDomani = dataDomani.AddDays(1);
                    var param = dataDomani.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

                    var strutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                    var response = await rest.ConnessionePost(parameters, Url, strutturaPreferita, param).ConfigureAwait(true);

                    return response;
                }
                else
                {
                    sRes.errore = ErroreLetturaUrl;
                    sRes.data = null;
                    return sRes;
                }
            }
            catch (Exception e)
            {
                // Any exception shows an alert, then returns stato "500" with the generic message.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorRicercaPimaDisponibilitaSpostamentoWebHospital", true).ConfigureAwait(true);

                Response<List<ResponsePrimaDisponibilitaFennoDex>> sRes = new Response<List<ResponsePrimaDisponibilitaFennoDex>>
                {
                    stato = "500",
                    errore = messaggioErroreGenerico,
                    data = null
                };
                return sRes;
            }
        }
    }
}
