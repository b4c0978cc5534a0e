/*
 * Two async calls that post credentials to a remote endpoint and return the outcome as a Response.
 * Each one checks connectivity, reads the "credenzialiRemote" value from SecureStorage and builds
 * a dynamic payload from trimmed arguments. It then passes both to a Rest helper's ConnessionePost
 * and returns that result unchanged. Failures before the post yield "503" when there is no
 * connection and "500" with an error message otherwise.
 */
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using Ical.Net;
using Ical.Net.DataTypes;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using System;
using System.Dynamic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Refit;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        public static async Task<Response<bool?>> LoginAsl(string password)
        {
            Response<bool?> rispostaFunzione = new Response<bool?>();
            // Starting at "500" means the missing-value branch and the catch report 500 without
            // setting stato themselves.
            rispostaFunzione.stato = "500";
            try
            {
                // With no connection it returns 503 before reading storage or touching the
                // network.
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    rispostaFunzione.stato = "503";
                    rispostaFunzione.errore = Vocabolario.MessaggioConnessione;
                    return rispostaFunzione;
                }
                string credenziali = await SecureStorage.GetAsync("credenzialiRemote").ConfigureAwait(true);
                // A null, empty or whitespace stored value leaves nothing to post with, so it
                // returns 500 with ErroreLetturaUrl.
                if (!String.IsNullOrWhiteSpace(credenziali))
                {
                    Rest<object, bool?> login = new Rest<object, bool?>();
                    dynamic datiLogin = new ExpandoObject();
                    // The payload carries only a password member; a null password throws here and
                    // ends in the catch.
                    datiLogin.password = password.Trim();
                    // The stored "strutturaPreferita" may be null if never saved, and it is passed
                    // on as is.
                    var strutturaScelta = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);
                    var response = await login.ConnessionePost(datiLogin, credenziali, strutturaScelta).ConfigureAwait(true);
                    // The helper's stato and errore come back untouched.
                    return response;
                }
                else
                {
                    rispostaFunzione.errore = Vocabolario.ErroreLetturaUrl;
                    return rispostaFunzione;
                }

            }
            catch (Exception ex)
            {
                // Any exception raises an alert first, then returns 500 with the generic message.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorLoginAsl-credenzialiRemote", true).ConfigureAwait(true);
                rispostaFunzione.errore = Vocabolario.messaggioErroreGenerico;
                return rispostaFunzione;
            }
        }

        public static async Task<Response<string>> ImpostaPassword(string username, string password)
        {
            Response<string> rispostaFunzione = new Response<string>();
            rispostaFunzione.stato = "500";
            try
            {
                if (!await ControlloConnessione().ConfigureAwait(true))
                {
                    rispostaFunzione.stato = "503";
                    rispostaFunzione.errore = Vocabolario.MessaggioConnessione;
                    return rispostaFunzione;
                }
                string credenziali = await SecureStorage.GetAsync("credenzialiRemote").ConfigureAwait(true);
                if (!String.IsNullOrWhiteSpace(credenziali))
                {
                    Rest<object, string> login = new Rest<object, string>();
                    dynamic datiLogin = new ExpandoObject();
                    // Both fields are trimmed, so a null username or password throws and is
                    // handled by the catch.
                    datiLogin.username = username.Trim();
                    datiLogin.password = password.Trim();
                    // Unlike LoginAsl, no "strutturaPreferita" value is passed here.
                    var response = await login.ConnessionePost(datiLogin, credenziali).ConfigureAwait(true);
                    return response;
                }
                else
                {
                    rispostaFunzione.errore = Vocabolario.ErroreLetturaUrl;
                    return rispostaFunzione;
                }

            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorLoginAsl-credenzialiRemote", true).ConfigureAwait(true);
                rispostaFunzione.errore = Vocabolario.messaggioErroreGenerico;
                return rispostaFunzione;
            }
        }
    }
}
