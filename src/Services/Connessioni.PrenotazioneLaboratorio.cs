/*
 * Adds two more server calls to Connessioni, each using the same steps: resolve the endpoint,
 * post, and turn exceptions into a Status. One posts the user record with
 * Parametri.prenotazioniCounterPrefix to wbgeneratecounter and gets back a string. The other
 * submits a collection of PrenotazioneAlpi to wb_prenotaLaboratorio. Each resolves the endpoint on
 * its own, and callers tell failures apart by the Status of the returned Response.
 */
using AlleLin.Models;
using AlleLin.Models.Alpi;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.Prenotazione.WebHospital;
using AlleLin.Models.Utenze;
using AlleLin.Services.Endpoint;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        ///<summary>
        ///Effettua la chiamata per reperire il counter della prenotazione corrente
        ///</summary>
        public static async Task<Response<string>> PrenotazioneCounterValue(Utenza TestCookie, string V_description)
        {
            // As in the other methods, the endpoint lookup sits outside the try, so its exceptions
            // propagate to the caller.
            string endpoint = await API.ConnessioneDB();
            if (endpoint is null)
            {
                return new Response<string> { Status = ClasseVocabolario.endpointStatusResponseEmpty, ResponseData = null };
            }
            try
            {
                // Unlike the collection methods, the body type (Utenza) and the result type
                // (string) differ here, and the fixed prefix is sent before V_description.
                return await Rest.Post<Utenza, string>(
                    endpoint,
                    EndPoint.wbgeneratecounter,
                    TestCookie,
                    Parametri.prenotazioniCounterPrefix,
                    V_description);
            }
            catch (Exception e)
            {
                DisplayAlertStatic.DisplayAllertCatch(e.Message, "Services.Connessioni.PrenotazioneCounterValue");
                // There is no input to hand back here, so both failure paths return null
                // ResponseData and only Status separates them.
                return new Response<string> { Status = ClasseVocabolario.endpointStatusCatchConnessioni, ResponseData = null };
            }
        }      

        /// <summary>
        /// effettua la prenotazione di un esame di laboratorio 
        /// </summary>
        public static async Task<Response<ObservableCollection<PrenotazioneAlpi>>> PrenotazioneLaboratorio(ObservableCollection<PrenotazioneAlpi> prenotazione, string V_description, string Provenienza)
        {
            string endpoint = await API.ConnessioneDB();
            if (endpoint is null)
            {
                return new Response<ObservableCollection<PrenotazioneAlpi>> { Status = ClasseVocabolario.endpointStatusResponseEmpty, ResponseData = null };
            }
            try
            {
                // Provenienza is passed after V_description, and the booked collection type is
                // expected in the reply.
                return await Rest.Post<ObservableCollection<PrenotazioneAlpi>, ObservableCollection<PrenotazioneAlpi>>(
                    endpoint,
                    EndPoint.wb_prenotaLaboratorio,
                    prenotazione,
                    V_description,
                    Provenienza);
            }
            catch (Exception e)
            {
                // The provenance string reads PrenotazioneEsame rather than this method's name, so
                // development alerts for this call carry that label.
                DisplayAlertStatic.DisplayAllertCatch(e.Message, "Services.Connessioni.PrenotazioneEsame");
                return new Response<ObservableCollection<PrenotazioneAlpi>> { Status = ClasseVocabolario.endpointStatusCatchConnessioni, ResponseData = prenotazione };
            }
        }
    }
}
