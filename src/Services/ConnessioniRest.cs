using System;
using System.Net.Http;
using System.Threading.Tasks;
using Refit;
using AlleLin.Models;
using AlleLin.Models.Utenze;
using AlleLin.Models.Assistenza;
using AlleLin.Models.Questionari;
using AlleLin.Models.ClasseDina;
using AlleLin.Models.Notifiche;
using AlleLin.Models.ContaBattiti;
using System.Dynamic;
using System.Web;
using AlleLin.Models.Autenticazione;
using AlleLin.Services;
using AlleLin.Models.UpLoadModel;
using Plugin.StoreReview;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.Vaccinazioni;
using AlleLin.Models.Prenotazioni;
using AlleLin.Models.PreventivoFarmacoCosto;
using AlleLin.Models.Epg;
using Xamarin.Essentials;
using AlleLin.Models.Evento;
using AlleLin.Models.Contab;
using AlleLin.Models.Operazioni;
using Ical.Net;
using Ical.Net.DataTypes;
using Ical.Net.CalendarComponents;
using Ical.Net.Serialization;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.Models.ResponseConnessioni.Geo;
using AlleLin.Models.ResponseConnessioni.Asl.AslList;
using AlleLin.Models.ResponseConnessioni.Autenticazione.Pin.CodiceFiscale;
using AlleLin.Models.ResponseConnessioni.PolicliniciDifensore;
using AlleLin.Models.ResponseConnessioni.OpzioniRicetta;
using AlleLin.Models.ResponseConnessioni.Prenotazioni.Eroga;
using AlleLin.Models.ResponseConnessioni.Prenotazioni.Erogabilita;
using AlleLin.Models.ResponseConnessioni.Prenotazioni.Offerta;
using AlleLin.Models.Anagrafica;
using AlleLin.Models.ResponseConnessioni.Asl.Screening;
using AlleLin.Models.ResponseConnessioni.Autenticazione.Certificate.Activation;
using AlleLin.Models.ResponseConnessioni.Autenticazione.Certificate.Valid;
using AlleLin.Models.ResponseConnessioni.Autenticazione.Certificate.VerifyCode;
using AlleLin.Models.ResponseConnessioni.Sms;
using AlleLin.Models.ResponseConnessioni.PolicliniciDifensore.StrutturaAssistenza;
using AlleLin.Models.ResponseConnessioni.PolicliniciDifensore.StrutturaAssistenza.TestAntigene;
using AlleLin.Models.Epg.AssistenzaRemota;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        /// <summary>
        /// Sends the email and new password to the address stored under "cambiaPasswordPin".
        /// Returns the server reply as is, or a Response whose stato and errore give the failure.
        /// </summary>
        public static async Task<Response<string>> SetWellCome(string email, string newPassword)
        {
            Response<string> obr = new Response<string>();

            // Default status, kept when the stored address is missing or an exception is caught.
            // Only the offline path changes it, to "503".
            obr.stato = "500";

            try
            {
                if (! await ControlloConnessione().ConfigureAwait(true))
                {
                    obr.stato = "503";
                    obr.errore = AlleLin.Models.ClasseVocabolario.Vocabolario.MessaggioConnessione;
                    return obr;
                }

                // An empty or whitespace-only stored value counts as unconfigured and yields
                // ErroreLetturaUrl with stato "500".
                string urlLogin = await SecureStorage.GetAsync("cambiaPasswordPin").ConfigureAwait(true);

                if (!string.IsNullOrWhiteSpace(urlLogin))
                {
                    dynamic datiLogin = new ExpandoObject();

                    // Trim throws on a null email or password. The catch below turns that into the
                    // generic error, after the alert.
                    datiLogin.email = email.Trim();

                    datiLogin.password = newPassword.Trim();

                    AlleLin.Models.Rest<object, string> rst = new Models.Rest<object, string>();

                    // The result is dynamic, so its runtime type must match Response<string> for
                    // the return to succeed. A mismatch throws inside the try and ends in the
                    // generic error.
                    dynamic risu = await rst.ConnessionePost(datiLogin, urlLogin).ConfigureAwait(true);

                    return risu;


                }

                else
                    obr.errore = AlleLin.Models.ClasseVocabolario.Vocabolario.ErroreLetturaUrl;

                return obr;
            }
            catch (Exception ex)
            {
                // The alert is awaited before returning, so the caller resumes only after
                // DisplayAllertCatch completes.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorModificaPasswordPin", true).ConfigureAwait(true);
                obr.errore = AlleLin.Models.ClasseVocabolario.Vocabolario.messaggioErroreGenerico;
                return obr;
            }


        }
    }
}
