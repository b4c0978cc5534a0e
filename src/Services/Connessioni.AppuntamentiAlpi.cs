/*
 * Wraps three server calls for the Alpi booking area, each built the same way. It resolves the
 * base endpoint through API.ConnessioneDB, posts the caller's collection and extra string
 * arguments to a named endpoint with Rest.Post, and returns the resulting Response. The methods
 * share no state, and each one resolves the endpoint again on every call. Exceptions from
 * Rest.Post are caught and turned into a Status value from ClasseVocabolario, so callers must
 * check Status before they use ResponseData.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Services.Endpoint;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.Alpi;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        /// <summary>
        /// Efffettua la chiamata per reperire l'elenco delle prestazioni dato il tipo richiesto
        /// </summary>
        /// <param name="prestazioni"></param>
        /// <param name="V_description"></param>
        /// <returns></returns>
        public static async Task<Response<ObservableCollection<Prestazioni>>> Prestazioni(ObservableCollection<Prestazioni> prestazioni , string V_description)
        {
            // The endpoint is looked up before the try block, so an exception thrown by
            // API.ConnessioneDB itself is not caught here and reaches the caller.
            string endpoint = await API.ConnessioneDB();
            if (endpoint is null)
            {
                // A null endpoint ends the call at once with endpointStatusResponseEmpty and null
                // ResponseData, so reading ResponseData without checking Status would give null.
                return new Response<ObservableCollection<Prestazioni>> { Status = ClasseVocabolario.endpointStatusResponseEmpty, ResponseData = null };
            }
            try
            {
                // The Response from Rest.Post is returned unchanged: prestazioni is sent as the
                // body, the same collection type is expected back, and V_description goes along as
                // an extra argument.
                return await Rest.Post<ObservableCollection<Prestazioni>, ObservableCollection<Prestazioni>>(
                    endpoint,
                    EndPoint.wbselezionePrestazioniMobile,
                    prestazioni,
                    V_description);
            }
            catch (Exception e)
            {
                // With the default soloSviluppo argument, the alert appears only when
                // AppResources.Sviluppo is "true"; otherwise the caller learns of the failure only
                // through Status.
                DisplayAlertStatic.DisplayAllertCatch(e.Message, "Services.Connessioni.Prestazioni");
                // On failure the caller's own collection reference comes back as ResponseData,
                // unlike the null-endpoint path, so only Status tells the two outcomes apart.
                return new Response<ObservableCollection<Prestazioni>> { Status = ClasseVocabolario.endpointStatusCatchConnessioni, ResponseData = prestazioni };
            }
        }

        /// <summary>
        /// effettua la chiamata per reperire gli appuntamenti prenotati gia inviati per una prestazione
        /// </summary>
        /// <param name="appuntamenti"></param>
        /// <param name="V_description"></param>
        /// <returns></returns>
        public static async Task<Response<ObservableCollection<PrenotazioneAlpi>>> AppuntamentiAlpiDettaglio(ObservableCollection<PrenotazioneAlpi> appuntamenti, string V_description)
        {
            string endpoint = await API.ConnessioneDB();
            if (endpoint is null)
            {
                return new Response<ObservableCollection<PrenotazioneAlpi>> { Status = ClasseVocabolario.endpointStatusResponseEmpty, ResponseData = null };
            }
            try
            {
                // Follows the same pattern as Prestazioni, targeting wbappuntamentiAlpi with
                // V_description as the only extra argument.
                return await Rest.Post<ObservableCollection<PrenotazioneAlpi>, ObservableCollection<PrenotazioneAlpi>>(
                    endpoint,
                    EndPoint.wbappuntamentiAlpi,
                    appuntamenti,
                    V_description);
            }
            catch (Exception e)
            {
                DisplayAlertStatic.DisplayAllertCatch(e.Message, "Services.Connessioni.AppuntamentiAlpiDettaglio");
                return new Response<ObservableCollection<PrenotazioneAlpi>> { Status = ClasseVocabolario.endpointStatusCatchConnessioni, ResponseData = appuntamenti };
            }
        }

        /// <summary>
        /// effettua la chiamata per reperire gli appuntamenti di un paziente
        /// </summary>
        /// <param name="prenotazioneAlpis"></param>
        /// <param name="V_cod_paziente"></param>
        /// <param name="V_description"></param>
        /// <returns></returns>
        public static async Task<Response<ObservableCollection<PrenotazioneAlpi>>> _AppuntamentiAlpiDettaglio(ObservableCollection<PrenotazioneAlpi> prenotazioneAlpis, string V_cod_paziente, string V_description)
        {
            string endpoint = await API.ConnessioneDB();
            if (endpoint is null)
            {
                return new Response<ObservableCollection<PrenotazioneAlpi>> { Status = ClasseVocabolario.endpointStatusResponseEmpty, ResponseData = null };
            }
            try
            {
                // Differs from AppuntamentiAlpiDettaglio in the endpoint, wb_appunAlpi_step, and
                // in passing V_cod_paziente before V_description.
                return await Rest.Post<ObservableCollection<PrenotazioneAlpi>, ObservableCollection<PrenotazioneAlpi>>(
                    endpoint,
                    EndPoint.wb_appunAlpi_step,
                    prenotazioneAlpis,
                    V_cod_paziente,
                    V_description);
            }
            catch (Exception e)
            {
                // The provenance text uses this method's name with its leading underscore, so
                // development alerts keep it apart from AppuntamentiAlpiDettaglio.
                DisplayAlertStatic.DisplayAllertCatch(e.Message, "Services.Connessioni._AppuntamentiAlpiDettaglio");
                return new Response<ObservableCollection<PrenotazioneAlpi>> { Status = ClasseVocabolario.endpointStatusCatchConnessioni, ResponseData = prenotazioneAlpis };
            }
        }
    }
}
