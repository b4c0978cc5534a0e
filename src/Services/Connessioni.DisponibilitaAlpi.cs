/*
 * Two calls share one pattern, each starting from a failure response with stato "500". They check
 * connectivity first and answer "503" with the connection message when it fails. Each reads its
 * endpoint from SecureStorage and hands the network result back unchanged; an exception shows an
 * alert and keeps the "500" response with the generic error message. ListaDisponibilitaAlpi posts
 * a dynamically built payload, while Appuntamento books through Rete.conaCup and picks its
 * arguments from the appointment's priority code.
 */
using AlleLin.Models;
using AlleLin.Models.Alpi;
using AlleLin.Models.ConaCup;
using AlleLin.Models.MediciGenerali;
using AlleLin.Models.ResponseConnessioni;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.Utenze;
using Plugin.StoreReview;
using Refit;
using Syncfusion.Pdf.Exporting;
using System;
using System.Collections.ObjectModel;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        #region ALPI
		#endregion
        /// <summary>
        /// Builds the request body from prest and posts it to the URL stored under
        /// "ricercaDisponibilitaAlpi", together with the preferred structure and an optional search
        /// date.
        /// </summary>
        public static async Task<Response<ObservableCollection<PrenotazioneAlpi>>> ListaDisponibilitaAlpi(Prestazioni prest, string dataRicerca)
        {
            var e1 = new Response<ObservableCollection<PrenotazioneAlpi>>();
            // Stays "500" on every path that does not return the network result, such as a blank
            // stored URL or a thrown exception.
            e1.stato = "500";
            try
            {
                // Checked before any SecureStorage read, so an offline device returns "503"
                // without touching storage.
                if (await ControlloConnessione().ConfigureAwait(true) == false)
                {
                    e1.stato = "503";
                    e1.errore = ClasseVocabolario.Vocabolario.MessaggioConnessione;
                    return e1;
                }

                string tt = await SecureStorage.GetAsync("ricercaDisponibilitaAlpi").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(tt))
                {
                    var request = new Rest<object, ObservableCollection<PrenotazioneAlpi>>();
                    // An ExpandoObject lets matricola be left out of the payload entirely when
                    // prest.matricola is blank, instead of sending it empty.
                    dynamic expo = new System.Dynamic.ExpandoObject();
                    expo.codPrestazione = prest.codPrestazione;
                    expo.desPrestazione = prest.desPrestazione;
                    if (!string.IsNullOrWhiteSpace(prest.matricola))
                        expo.matricola = prest.matricola;
                    // A blank or whitespace dataRicerca selects the ConnessionePost overload
                    // without a date argument. Both branches return the request's own response, so
                    // e1 is discarded.
                    if (string.IsNullOrWhiteSpace(dataRicerca))
                        return await request.ConnessionePost(expo, tt, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true);
                    else
                        return await request.ConnessionePost(expo, tt, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true), dataRicerca).ConfigureAwait(true);
                }
                else
                    e1.errore = ClasseVocabolario.Vocabolario.ErroreLetturaUrl;
            }
            catch (Exception e)
            {
                // The alert is shown before the generic message is stored, so the caller still
                // receives e1 with stato "500".
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorListaMediciAlpi - ", true).ConfigureAwait(true);
                e1.errore = ClasseVocabolario.Vocabolario.messaggioErroreGenerico;
            }
            return e1;
        }

        #region Telefoniche
		#endregion
        #region END Telefoniche
		#endregion
        #region Cup Conoscenza
		#endregion
        #region PRENOTAZIONI/SPOSTA/CANCELLA
		#endregion
        /// <summary>
        /// Books the given appointment for utente against the URL stored under "urlBase" and the
        /// stored preferred structure, passing the user's synchrono, chiave and cookie along.
        /// </summary>
        public static async Task<Response<string>> Appuntamento(Utenza utente,
            ResponseAppuntamenti appuntamento)
        {
            var e1 = new Response<string>();
            e1.stato = "500";
            try
            {

                if (await ControlloConnessione().ConfigureAwait(true) != true)
                {
                    e1.errore = ClasseVocabolario.Vocabolario.MessaggioConnessione;
                    e1.stato = "503";
                    return e1;
                }

                string tt = await SecureStorage.GetAsync("urlBase").ConfigureAwait(true);
                if (!string.IsNullOrWhiteSpace(tt))
                {
                    // Read without a blank check, so whatever is stored, null included, goes
                    // straight to the booking call.
                    string id = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);

                    // Any of the six priority codes sends codPrestazioneER, matrMedGenerico and
                    // matrMedSpec. Any other code sends codPrestazioneEC, matricolaPercorso and
                    // matrMedSostituto instead. reserveNum is empty in both cases.
                    if (appuntamento.codTipoPrenotazione == ClasseVocabolario.Vocabolario.PrioritaB ||
                        appuntamento.codTipoPrenotazione == ClasseVocabolario.Vocabolario.PrioritaD ||
                        appuntamento.codTipoPrenotazione == ClasseVocabolario.Vocabolario.PrioritaP ||
                        appuntamento.codTipoPrenotazione == ClasseVocabolario.Vocabolario.PrioritaU ||
                        appuntamento.codTipoPrenotazione == ClasseVocabolario.Vocabolario.PrioritaM
                        || appuntamento.codTipoPrenotazione == ClasseVocabolario.Vocabolario.PrioritaMCovid)                    
                        e1 = await Rete.conaCup.PrenotaSedeDescCASPASC(utente.synchrono,
                            utente.chiave, utente.cookie, tt, appuntamento.codContrattoPren,
                           id, appuntamento.accessoEC, appuntamento.codTipoPrenotazione,
                           appuntamento.codPrestazioneER, appuntamento.desPrestazione,
                           appuntamento.numRPP, appuntamento.matrMedGenerico,
                           appuntamento.matrMedSpec, reserveNum:"")
                            .ConfigureAwait(true);
                    else
                        e1 = await Rete.conaCup.PrenotaSedeDescCASPASC(utente.synchrono, utente.chiave, 
                            utente.cookie, tt, appuntamento.codContrattoPren, id,
                            appuntamento.accessoEC, appuntamento.codTipoPrenotazione,
                            appuntamento.codPrestazioneEC, appuntamento.desPrestazione,
                            appuntamento.numRPP, appuntamento.matricolaPercorso, 
                            appuntamento.matrMedSostituto, reserveNum:"")
                        .ConfigureAwait(true);
                    // Replaces the default response wholesale, so stato and errore come only from
                    // the booking call.
                    return e1;
                }
                else
                    e1.errore = ClasseVocabolario.Vocabolario.ErroreLetturaUrl;
            }
            catch (Exception e)
            {
                // If the awaited booking call throws, e1 has not been reassigned yet and still
                // holds the "500" default.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorAppuntamento - ").ConfigureAwait(true);
                e1.errore = ClasseVocabolario.Vocabolario.messaggioErroreGenerico;
            }
            return e1;
        }

        #region  BP + BAR CODE
		#endregion
        #region URL BP REGIONI
		#endregion
    }
}
