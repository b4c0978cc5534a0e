/*
 * Sends requests to a remote service whose address is kept in secure storage under "Ricetta". Each
 * method first checks connectivity and returns status "503" with the connection message when
 * offline. It then reads the address, makes one REST call and returns that client's response
 * unchanged. A blank address gives ErroreLetturaUrl, and any exception shows an alert and returns
 * the generic error with null data. PresaInCarico posts prescription codes plus the patient, while
 * ProposteDateAsl fetches proposals for a facility.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.Prenotazione.PridaNex;
using AlleLin.Models.Utenze;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        /// <summary>
        /// Builds a dynamic POST body from the codes and the patient. On success the caller gets
        /// the REST client's own response, not rsp.
        /// </summary>
        public static async Task<Response<ImpegnativaPridaNex>> PresaInCarico(string primoCodice, string secondoCodice, DatiUtenza Assistito)
        {
            Response<ImpegnativaPridaNex> rsp = new Response<ImpegnativaPridaNex>();
            // This default is never overwritten on the missing-address and exception paths, so
            // both report "500".
            rsp.stato = "500";
            try
            {
                if (await ControlloConnessione().ConfigureAwait(true) == false)
                {
                    rsp.stato = "503";
                    rsp.errore = Vocabolario.MessaggioConnessione;
                    return rsp;
                }
                else
                {
                    var Ricetta = await SecureStorage.GetAsync("Ricetta").ConfigureAwait(true);

                    if (!String.IsNullOrWhiteSpace(Ricetta))
                    {
                        dynamic dto = new System.Dynamic.ExpandoObject();
                        // A null primoCodice throws here and ends in the catch block. With " AB12
                        // " and " 345 ", nre becomes "AB12345" and sar false, while a blank second
                        // code leaves nre "AB12" with sar true.
                        dto.nre = primoCodice.Trim();
                        if (!String.IsNullOrWhiteSpace(secondoCodice))
                        {
                            dto.nre += secondoCodice.Trim();
                            dto.sar = false;
                        }
                        else
                            dto.sar = true;
                        dto.assistito = Assistito;

                        Rest<dynamic, ImpegnativaPridaNex> restClient = new Rest<dynamic, ImpegnativaPridaNex>();
                        // The preferred facility code comes from storage here, whereas
                        // ProposteDateAsl takes it as a parameter.
                        var codiceStruttura = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                        var response = await restClient.ConnessionePost(dto, Ricetta, codiceStruttura).ConfigureAwait(true);

                        var risposta = response;
                        return risposta;
                    }
                    else
                    {
                        rsp.errore = Vocabolario.ErroreLetturaUrl;
                        rsp.data = null;
                        return rsp;
                    }
                }
            }
            catch (Exception ex)
            {
                // The alert is tagged with the method name so the source of the failure can be
                // told apart.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "PresaInCaricoPridaNex - Asl", true).ConfigureAwait(true);
                rsp.errore = Vocabolario.messaggioErroreGenerico;
                rsp.data = null;
                return rsp;
            }
        }

        public static async Task<Response<List<List<ListaPropostePridaNex>>>> ProposteDateAsl(string codiceStruttura)
        {
            // Unlike PresaInCarico, stato is assigned only on the offline path, so other failures
            // carry just errore.
            Response<List<List<ListaPropostePridaNex>>> rsp = new Response<List<List<ListaPropostePridaNex>>>();
            try
            {              
                if (await ControlloConnessione().ConfigureAwait(true) == false)
                {
                    rsp.stato = "503";
                    rsp.errore = Vocabolario.MessaggioConnessione;
                }
                else
                {
                    var Ricetta = await SecureStorage.GetAsync("Ricetta").ConfigureAwait(true);

                    if (!String.IsNullOrWhiteSpace(Ricetta))
                    {
                        // The GET sends an empty body. "proposte" is appended to the address and the
                        // facility code travels as its header.
                        var dto = "";
                        Rest<dynamic, List<List<ListaPropostePridaNex>>> restClient = new Rest<dynamic, List<List<ListaPropostePridaNex>>>();                   
                        // "/proposte" is appended verbatim, so a stored address that ends in a
                        // slash produces a double slash.
                        var response = await restClient.ConnessioneGet(Ricetta + "/proposte", codiceStruttura).ConfigureAwait(true);
                        var risposta = response;
                        return risposta;
                    }
                    else
                    {
                        rsp.errore = Vocabolario.ErroreLetturaUrl;
                        rsp.data = null;
                    }
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "ProposteDateAsl - Asl", true).ConfigureAwait(true);
                rsp.errore = Vocabolario.messaggioErroreGenerico;
                rsp.data = null;
            }
            // This single exit serves the offline, missing-address and exception paths, because a
            // successful call has already returned above.
            return rsp;
            
        }
    }
}
