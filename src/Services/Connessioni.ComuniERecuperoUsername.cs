/*
 * Two asynchronous calls send a POST to an endpoint whose URL is read from SecureStorage: one
 * sends an optional province code and gets back a list of ResponseComuni, the other sends an email
 * address and gets back a string. Both build an error Response with stato "500" first and reuse it
 * on every failure path. A failed connectivity check returns stato "503". A missing or blank
 * stored URL returns "500" with the URL-read message. Any exception is shown through
 * DisplayAllertCatch and ends in the generic error message.
 */
#nullable enable

using Xamarin.Forms;

using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;
using System.Text.Json;

using AlleLin.Models;
using AlleLin.Models.ResponseConnessioni;
using Xamarin.Essentials;
using ClasseVocabolario = AlleLin.Models.ClasseVocabolario;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        /// <summary>
        /// A null, empty or whitespace istatProvincia sends an empty parameter object with no
        /// codIstat property, instead of failing.
        /// </summary>
        public static async Task<Response<List<ResponseComuni>?>?> ListaComuni(string istatProvincia)//Restituisce la lista
        {
            // Only errore changes per path, so every failure except a lost connection reports
            // stato "500".
            var Messaggio_errore = new Response<List<ResponseComuni>?>
            {
                stato = "500"
            };

            try
            {
                dynamic Parametri = new ExpandoObject();
                if (!string.IsNullOrWhiteSpace(istatProvincia))
                {
                    Parametri.codIstat = istatProvincia.Trim();
                }

                // Connectivity is checked before SecureStorage is read, so an offline device gets
                // "503" even when the URL is also missing.
                bool attivo = await Connessioni.ControlloConnessione().ConfigureAwait(true);
                if (!attivo)
                {
                    Messaggio_errore.stato = "503";
                    Messaggio_errore.errore = ClasseVocabolario.Vocabolario.MessaggioConnessione;
                    return Messaggio_errore;
                }

                // The URL comes from the SecureStorage key "ListaComuni", which must already hold
                // a value for the request to be sent.
                var json_link = await SecureStorage.GetAsync("ListaComuni").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(json_link))
                {
                    var Sincronizzazione = new Rest<dynamic, List<ResponseComuni>>();
                    var response = await Sincronizzazione.ConnessionePost(Parametri, json_link).ConfigureAwait(true);
                    // The dynamic result is converted at runtime, so a mismatched type throws here
                    // and is handled by the catch block below.
                    return (Response<List<ResponseComuni>?>)response;
                }
                else
                {
                    Messaggio_errore.errore = ClasseVocabolario.Vocabolario.ErroreLetturaUrl;
                    return Messaggio_errore;
                }
            }
            catch (Exception ex)
            {
                // After the alert, control falls through to the generic error return below.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorListaComuni", true).ConfigureAwait(true);
            }

            // This is reached only after an exception, because the try block returns on every
            // other path.
            Messaggio_errore.errore = ClasseVocabolario.Vocabolario.messaggioErroreGenerico;
            return Messaggio_errore;
        }


        //RcuperoUsernameAsync Invia una richiesta mail al recupero username
        public static async Task<Response<string>> RecuperoUsernameAsync(string email)
        {
            var messaggio_errore = new Response<string>
            {
                stato = "500"
            };

            try
            {
                bool attivo = await Connessioni.ControlloConnessione().ConfigureAwait(true);
                if (!attivo)
                {
                    messaggio_errore.stato = "503";
                    messaggio_errore.errore = ClasseVocabolario.Vocabolario.MessaggioConnessione;
                    return messaggio_errore;
                }

                var json_link = await SecureStorage.GetAsync("recuperoUsername").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(json_link))
                {
                    dynamic credenziali = new ExpandoObject();
                    // A null email makes Trim throw inside the try block, which ends in the alert
                    // and the generic error.
                    credenziali.email = email.Trim();

                    var Sincronizzazione = new Rest<dynamic, string>();
                    var response = await Sincronizzazione.ConnessionePost(credenziali, json_link).ConfigureAwait(true);

                    return (Response<string>)response;
                }
                else
                {
                    messaggio_errore.errore = ClasseVocabolario.Vocabolario.ErroreLetturaUrl;
                    return messaggio_errore;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorRecuperoUsername", true).ConfigureAwait(true);
            }

            // As in ListaComuni, this is reached only from the catch block.
            messaggio_errore.errore = ClasseVocabolario.Vocabolario.messaggioErroreGenerico;
            return messaggio_errore;
        }
    }
}
