/*
 * Sends an email and a new password, both trimmed, as a POST body to a URL read from secure
 * storage under "cambiaPasswordPin", returning the remote result or a Response whose stato and
 * errore explain why no request was made. The connectivity check runs first, so nothing is read or
 * sent while offline.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Refit;
using AlleLin.Models;
using AlleLin.Models.Utenze;
using System.Dynamic;
using System.Web;
using AlleLin.Services;
using Plugin.StoreReview;
using AlleLin.Models.ClasseVocabolario;
using Xamarin.Essentials;
using Ical.Net;
using Ical.Net.DataTypes;
using Ical.Net.CalendarComponents;
using Ical.Net.Serialization;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.Models.ResponseConnessioni.Asl.Screening;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        public static async Task<Response<string>> SetWellCome(string email, string newPassword)
        {
            Response<string> obr = new Response<string>();

            // Status kept by every fallback return except the offline case.
            obr.stato = "500";

            try
            {
                if (! await ControlloConnessione().ConfigureAwait(true))
                {
                    obr.stato = "503";
                    obr.errore = AlleLin.Models.ClasseVocabolario.Vocabolario.MessaggioConnessione;
                    return obr;
                }

                string urlLogin = await SecureStorage.GetAsync("cambiaPasswordPin").ConfigureAwait(true);

                // A missing or blank stored URL skips the request and leaves status 500 with a URL
                // read error.
                if (!string.IsNullOrWhiteSpace(urlLogin))
                {
                    dynamic datiLogin = new ExpandoObject();

                    datiLogin.email = email.Trim();

                    datiLogin.password = newPassword.Trim();

                    AlleLin.Services.Rest<object, string> rst = new Services.Rest<object, string>();

                    dynamic risu = await rst.ConnessionePost(datiLogin, urlLogin).ConfigureAwait(true);

                    return risu;


                }

                else
                    obr.errore = AlleLin.Models.ClasseVocabolario.Vocabolario.ErroreLetturaUrl;

                return obr;
            }
            catch (Exception ex)
            {
                // Any exception, including Trim on a null email or password, is shown in an alert
                // and returned with status 500.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorModificaPasswordPin", true).ConfigureAwait(true);
                obr.errore = AlleLin.Models.ClasseVocabolario.Vocabolario.messaggioErroreGenerico;
                return obr;
            }


        }
    }
}
