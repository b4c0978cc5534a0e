/*
 * Both methods send a POST request to an endpoint whose address is kept in secure storage. Each
 * method first runs the connectivity check, then reads the URL under the "StruttureErogatrici" key
 * and builds a dynamic body from its arguments. It posts that body through Rest.ConnessionePost,
 * together with the value stored under "strutturaPreferita". On success the caller gets that
 * call's Response unchanged. Otherwise the method answers with a "503" status when offline, or
 * with an error message when the URL is blank or an exception occurs.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.Prenotazione;
using AlleLin.Models.Prenotazione.PridaNex;
using AlleLin.Models.Prenotazione.FennoDex;
using AlleLin.Models.Utenze;
using Microsoft.CSharp.RuntimeBinder;
using Xamarin.Essentials;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        public static async Task<Response<List<List<ListaPropostePridaNex>>>> ListaOffertePridaNex(string codiceStruttura)
        {
            // "500" is the default status, kept on the blank-URL and exception paths; only the
            // connectivity branch replaces it with "503".
            Response<List<List<ListaPropostePridaNex>>> server = new()
            {
                stato = "500"
            };
            try
            {
                bool controlloConnessione = await ControlloConnessione().ConfigureAwait(true);
                if (!controlloConnessione)
                {
                    server.stato = "503";
                    server.errore = Vocabolario.MessaggioConnessione;
                    return server;
                }
                var urlRitornata = await SecureStorage.GetAsync("StruttureErogatrici").ConfigureAwait(true);
                // A null, empty or whitespace-only URL skips the request and falls through to the
                // ErroreLetturaUrl response below.
                if (!string.IsNullOrWhiteSpace(urlRitornata))
                {
                    // The ExpandoObject gives the request body exactly one member,
                    // codiceStruttura, without declaring a model class.
                    dynamic rest = new ExpandoObject();
                    rest.codiceStruttura = codiceStruttura;
                    var rs = new Rest<dynamic, List<List<ListaPropostePridaNex>>>();
                    var strutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                    // The Rest response is returned as it is, so its stato, errore and data come
                    // from ConnessionePost rather than from the defaults above.
                    var response = await rs.ConnessionePost(rest, urlRitornata, strutturaPreferita).ConfigureAwait(true);
                    return response;
                }

                server.errore = Vocabolario.ErroreLetturaUrl;
                server.data = null;
                return server;
            }
            catch (Exception ex)
            {
                // The exception message is shown in an alert first, then the caller receives the
                // generic error with null data.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "ListaOffertePridaNex - Asl", true).ConfigureAwait(true);
                server.errore = Vocabolario.messaggioErroreGenerico;
                server.data = null;
                return server;
            }
        }

        public static async Task<Response<ImpegnativaFennoDex>> RestAMioAou(string primoCodice, string secondoCodice, DatiUtenza Assistito)
        {
            try
            {
                // Because server is declared inside the try block, the catch block cannot reuse it
                // and builds a new Response instead.
                Response<ImpegnativaFennoDex> server = new()
                {
                    stato = "500"
                };
                bool controlloConnessione = await ControlloConnessione().ConfigureAwait(true);
                if (!controlloConnessione)
                {
                    server.stato = "503";
                    server.errore = Vocabolario.MessaggioConnessione;
                    return server;
                }
                var urlRitornata = await SecureStorage.GetAsync("StruttureErogatrici").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(urlRitornata))
                {
                    // The body carries two members, primoCodice and secondoCodice, taken straight
                    // from the arguments.
                    dynamic rest = new ExpandoObject();
                    rest.primoCodice = primoCodice;
                    rest.secondoCodice = secondoCodice;
                    var rs = new Rest<dynamic, ImpegnativaFennoDex>();
                    var strutturaPreferita = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                    var response = await rs.ConnessionePost(rest, urlRitornata, strutturaPreferita).ConfigureAwait(true);
                    return response;
                }

                server.errore = Vocabolario.ErroreLetturaUrl;
                server.data = null;
                return server;
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "ListaOffertePridaNex - Asl", true).ConfigureAwait(true);
                // Only errore and data are set on this new Response.
                return new Response<ImpegnativaFennoDex>
                {
                    errore = Vocabolario.messaggioErroreGenerico,
                    data = null
                };
            }
        }
    }
}
