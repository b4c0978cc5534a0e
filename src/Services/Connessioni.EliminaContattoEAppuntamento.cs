/*
 * Both methods delete a record on the server by POSTing a JSON body built from an ExpandoObject.
 * EliminaContatto sends the fiscal code; EliminaAppuntamentoPrenotato also sends the appointment's
 * codice_impegnativa. Each method checks connectivity first, then reads the endpoint URL and the
 * preferred facility from SecureStorage. If any step fails, it returns its own Response<string>
 * with stato and errore set. On success, the Response from Rest.ConnessionePost is returned
 * unchanged.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.Utenze;
using System;
using System.Dynamic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        /// <summary>
        /// Eliminazione del contatto.
        /// </summary>
        /// <returns>Oggetto Response di stringhe.</returns>
        /// <param name="codFiscale">codice fiscale dell'utente.</param>
        public async static Task<Response<string>> EliminaContatto(string codFiscale)
        {
            Response<string> ret = new Response<string>();

            // Defaulting to "500" means that a missing URL, a missing facility or a caught
            // exception all report stato "500"; only the connectivity branch replaces it.
            ret.stato = "500";

            try
            {
                bool flag = await Connessioni.ControlloConnessione().ConfigureAwait(true);

                if (!flag)
                {
                    // "503" lets callers tell a missing connection apart from the other failures,
                    // which keep "500".
                    ret.stato = "503";
                    ret.errore = Vocabolario.MessaggioConnessione;

                    return ret;
                }

                // The endpoint is read from SecureStorage under the key "EliminaContatto"; a null
                // or blank value leads to ErroreLetturaUrl.
                string urlEliminaContatto = await SecureStorage.GetAsync("EliminaContatto");
                // The preferred facility is passed as the third argument to ConnessionePost; a
                // null or blank value leads to ErroreLetturaStrutturaPreferita.
                string strutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita");

                if (!string.IsNullOrWhiteSpace(urlEliminaContatto))
                {
                    if (!string.IsNullOrWhiteSpace(strutturaPreferita))
                    {
                        dynamic objJ = new ExpandoObject();

                        // A null codFiscale throws here; the catch block then returns the generic
                        // error with stato "500".
                        objJ.codiceFiscale = codFiscale.Trim();

                        Rest<dynamic, string> rest = new Rest<dynamic, string>();

                        // Returning the REST result directly means its own stato and errore
                        // replace the defaults set above.
                        return await rest.ConnessionePost(objJ, urlEliminaContatto, strutturaPreferita).ConfigureAwait(true);
                    }
                    else
                    {
                        ret.errore = Vocabolario.ErroreLetturaStrutturaPreferita;

                        return ret;
                    }
                }
                else
                {
                    ret.errore = Vocabolario.ErroreLetturaUrl;

                    return ret;
                }
            }
            catch (Exception ex)
            {
                // The exception message is shown to the user with the tag "errorEliminaContatto"
                // before the generic error is returned.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorEliminaContatto", true).ConfigureAwait(true);

                ret.errore = Vocabolario.messaggioErroreGenerico;

                return ret;
            }
        }

        /// <summary>
        /// Eliminazione dell'appuntamento.
        /// </summary>
        /// <returns>Oggetto Response di stringhe.</returns>
        /// <param name="utente">Oggetto Utente.</param>
        /// <param name="appuntamento">Oggetto appuntamento.</param>
        public async static Task<Response<string>> EliminaAppuntamentoPrenotato(Utenza utente, Models.ResponseConnessioni.PridaNex.ResponseAppuntamentiPridaNex appuntamento)
        {
            Response<string> ret = new Response<string>();

            ret.stato = "500";

            try
            {
                bool flag = await Connessioni.ControlloConnessione().ConfigureAwait(true);

                if (!flag)
                {
                    ret.stato = "503";
                    ret.errore = Vocabolario.MessaggioConnessione;

                    return ret;
                }

                string urlEliminaAppuntamento = await SecureStorage.GetAsync("EliminaAppuntamento");
                string strutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita");

                if (!string.IsNullOrWhiteSpace(urlEliminaAppuntamento))
                {
                    if (!string.IsNullOrWhiteSpace(strutturaPreferita))
                    {
                        dynamic objJ = new ExpandoObject();

                        // A null utente, or a null codiceFiscale, throws here and ends in the
                        // catch block.
                        objJ.codiceFiscale = utente.codiceFiscale.Trim();
                        // The server receives codice_impegnativa under the field name codiceApp,
                        // with no trimming or null check.
                        objJ.codiceApp = appuntamento.codice_impegnativa;

                        Rest<dynamic, string> rest = new Rest<dynamic, string>();

                        return await rest.ConnessionePost(objJ, urlEliminaAppuntamento, strutturaPreferita).ConfigureAwait(true);
                    }
                    else
                    {
                        ret.errore = Vocabolario.ErroreLetturaStrutturaPreferita;

                        return ret;
                    }
                }
                else
                {
                    ret.errore = Vocabolario.ErroreLetturaUrl;

                    return ret;
                }
            }
            catch (Exception ex)
            {
                // This uses the same alert tag as EliminaContatto, then returns the generic
                // message with stato still "500".
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorEliminaContatto", true).ConfigureAwait(true);

                ret.errore = Vocabolario.messaggioErroreGenerico;

                return ret;
            }
        }
    }
}
