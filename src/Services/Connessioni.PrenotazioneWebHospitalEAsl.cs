/*
 * Each method here makes one call to a booking backend; the methods with Asl in their names or
 * types belong to one backend, and the rest use WebHospital types. Every method follows the same
 * steps. It checks connectivity, reads the endpoint URL from SecureStorage under a fixed key, and
 * sends a GET or POST through the generic Rest helper, passing the stored "strutturaPreferita"
 * value. It then returns a Response<T> whose stato and errore tell the caller what happened. The
 * code shares state only through SecureStorage: it reads URLs and messages there, and
 * ConfermaSpostamento also writes cancellation ids and a success message for other code to read.
 * ConfermaSpostamento is the one multi-step flow: it books a new slot, then cancels the old one
 * with up to three attempts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin;
using AlleLin.Models.Prenotazione.WebHospital;
using AlleLin.Models.ResponseConnessioni.WebHospital;
using AlleLin.Models.ResponseConnessioni.Asl;
using AlleLin.Models.Utenze;
using Xamarin.Essentials;
using AlleLin.Models.Prenotazione.Asl;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {

        /// <summary>
        /// Posts the chosen appointment to the URL stored under "spostamentoPrimaDisp" and returns
        /// the Rest helper's response exactly as received, with no checks or post-processing of the
        /// data.
        /// </summary>
        public static async System.Threading.Tasks.Task<Response<ResponsePrimaDisponibilita>> RicercaPimaDisponibilitaSpostamento(ListAppuntamenti prestazione)
        {
            // The fallback response starts at stato "500", so a missing URL or an exception is
            // reported as "500". Only the failed connectivity check below replaces it with "503".
            Response<ResponsePrimaDisponibilita> errorConnessione = new Response<ResponsePrimaDisponibilita>();
            errorConnessione.stato = "500";
            try
            {
                // When ControlloConnessione returns false, no storage read and no request happens,
                // and the caller gets stato "503" with the connection message.
                if (!await ControlloConnessione())
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                // Endpoints are read from SecureStorage, not written in the code, so the key must
                // have been stored before this call. A null, empty or whitespace value goes to the
                // ErroreLetturaUrl branch.
                string urlprenotazione = await Xamarin.Essentials.SecureStorage.GetAsync("spostamentoPrimaDisp");
                if (!string.IsNullOrWhiteSpace(urlprenotazione))
                {
                    Rest<ListAppuntamenti, ResponsePrimaDisponibilita> rest = new Rest<ListAppuntamenti, ResponsePrimaDisponibilita>();

                    // The third argument is the "strutturaPreferita" value from SecureStorage,
                    // sent with every request in this file. The Rest result, including its own
                    // stato, reaches the caller unchanged.
                    return await rest.ConnessionePost(prestazione, urlprenotazione, await SecureStorage.GetAsync("strutturaPreferita"));

                }
                else
                {
                    // A missing URL keeps stato "500" and sets only the error text and a null
                    // data.
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }

            }
            catch (Exception ex)
            {
                // Any exception, from storage or from the request, shows an alert tagged with this
                // method's name. It then returns the generic message with stato still "500" and
                // data null.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorRicercaPimaDisponibilitaSpostamentoWebHospital");
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }

        }


        /// <summary>
        /// The dataRicerca argument picks the endpoint. A blank value uses
        /// "spostamentoProssimaDisp", and any other string uses "spostamentoRicercaData" and is
        /// passed to ConnessionePost as an extra argument. For example, "" reads the first key, and
        /// a non-blank date string reads the second.
        /// </summary>
        public static async System.Threading.Tasks.Task<Response<ResponsePrimaDisponibilita>> ProssimaDisponibilitaSpostamento(primaDisponibilita appuntamento, string dataRicerca = "")
        {
            Response<ResponsePrimaDisponibilita> errorConnessione = new Response<ResponsePrimaDisponibilita>();
            errorConnessione.stato = "500";
            try
            {
                if (!await ControlloConnessione())
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                string url = "";

                // The default value "" and whitespace both count as blank here, so passing " "
                // behaves exactly like omitting the argument.
                if (string.IsNullOrWhiteSpace(dataRicerca))
                {
                    url = await Xamarin.Essentials.SecureStorage.GetAsync("spostamentoProssimaDisp");
                }
                else
                {
                    url = await Xamarin.Essentials.SecureStorage.GetAsync("spostamentoRicercaData");
                }

                if (!string.IsNullOrWhiteSpace(url))
                {
                    Rest<primaDisponibilita, ResponsePrimaDisponibilita> rest = new Rest<primaDisponibilita, ResponsePrimaDisponibilita>();
                    System.Dynamic.ExpandoObject expo = new System.Dynamic.ExpandoObject();

                    // This repeats the same blank test used to choose the URL, so the
                    // three-argument overload always goes with the first key and the four-argument
                    // overload with the second.
                    if (string.IsNullOrWhiteSpace(dataRicerca))
                        return await rest.ConnessionePost(appuntamento, url, await SecureStorage.GetAsync("strutturaPreferita"));
                    else
                        return await rest.ConnessionePost(appuntamento, url, await SecureStorage.GetAsync("strutturaPreferita"), dataRicerca);

                }
                else
                {
                    // Reached when the key for the chosen mode holds no URL. Stato stays "500".
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }

            }
            catch (Exception ex)
            {
                // Same catch handling as the other methods, with a tag naming this method.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorProssimaDisponibilitaSpostamentoWebHospital");
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }

        }


        /// <summary>
        /// Books appointmentNew at "spostamentoPrenota" and, only if that returns "200", cancels
        /// the old booking at "spostamentoAnnulla". The cancel URL is read at the start but checked
        /// only after a successful booking. A missing cancel URL is therefore found only after the
        /// new booking exists. The appuntamentoOld parameter is not read in this body.
        /// </summary>
        public static async System.Threading.Tasks.Task<Response<string>> ConfermaSpostamento(ResponseAppuntamenti appuntamentoOld, primaDisponibilita appuntamentoNew)
        {
            Response<string> errorConnessione = new Response<string>();
            errorConnessione.stato = "500";
            try
            {
                if (!await ControlloConnessione())
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }


                string urlprenotazione = await Xamarin.Essentials.SecureStorage.GetAsync("spostamentoPrenota");
                string urlannulla = await SecureStorage.GetAsync("spostamentoAnnulla");
                // idNewPrenotazione stays empty unless the booking returns "200". It is appended
                // to the success message stored at the end.
                string idNewPrenotazione = "";
                bool annulla = false;
                Response<ResponseConfermaSpostamento> response = new Response<ResponseConfermaSpostamento>();


                if (!string.IsNullOrWhiteSpace(urlprenotazione))
                {
                    Rest<primaDisponibilita, ResponseConfermaSpostamento> rest = new Rest<primaDisponibilita, ResponseConfermaSpostamento>();
                    response = await rest.ConnessionePost(appuntamentoNew, urlprenotazione, await SecureStorage.GetAsync("strutturaPreferita"));

                    // Stati "601" and "603" are handled apart from success. The booking id is
                    // split on '_', and its first six parts are stored under the disdettaId* keys.
                    // The method returns the booking's stato and errore, and no cancellation is
                    // attempted. For example, id "A_B_C_D_E_F" stores "A" as
                    // disdettaIdSerializationId and so on, ending with "F" as
                    // disdettaIdProgressivo.
                    if(response.stato == "601" || response.stato == "603")
                    {
                        //imposta la prenotazione da annullare
                        List<string> lista = response.data.id.Split('_').ToList();

                        // These two fields are copied so that the caller sees the server's own
                        // "601"/"603" code instead of "500".
                        errorConnessione.errore = response.errore;
                        errorConnessione.stato = response.stato;

                        // The six writes use indexes 0 to 5 of the split. An id with fewer than
                        // six parts, or a null data, throws. The catch below handles that and
                        // returns the generic error, and by then some keys may already have been
                        // written.
                        await SecureStorage.SetAsync("disdettaIdSerializationId", lista[0]);
                        await SecureStorage.SetAsync("disdettaIdData", lista[1]);
                        await SecureStorage.SetAsync("disdettaIdOra", lista[2]);
                        await SecureStorage.SetAsync("disdettaIdAmbulatorio", lista[3]);
                        await SecureStorage.SetAsync("disdettaIdCentroCup", lista[4]);
                        await SecureStorage.SetAsync("disdettaIdProgressivo", lista[5]);

                        return errorConnessione;
                    }


                    // Any other stato copies only errore, so the caller gets the server's message
                    // with stato "500". The method stops before any cancellation.
                    if (response.stato == "200")
                    {
                        idNewPrenotazione = response.data.id;
                        annulla = true;
                    }
                    else
                    {
                        errorConnessione.errore = response.errore;
                        return errorConnessione;
                    }

                }
                else
                {
                    // A missing booking URL stops the flow before any request is sent.
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }

                
                // annulla is true only after a "200" booking, so reaching here means the new slot
                // is already booked.
                if (annulla)
                {
                    // Waits 2000 ms before the first cancellation request.
                    await System.Threading.Tasks.Task.Delay(2000);

                    if (!string.IsNullOrWhiteSpace(urlannulla))
                    {
                        // The cancellation payload carries the cf and cognome returned by the
                        // booking, not values from appuntamentoOld, with stato "3".
                        ResponseAnnullaPrenotazione payload = new ResponseAnnullaPrenotazione();
                        payload.cf = response.data.cf;
                        payload.cognome = response.data.cognome;
                        payload.stato = "3";

                        Rest<ResponseAnnullaPrenotazione, object> rest1 = new Rest<ResponseAnnullaPrenotazione, object>();
                        // First cancellation attempt. Its result is judged only by whether stato
                        // equals "200".
                        Response<object> res = await rest1.ConnessionePost(payload, urlannulla, await SecureStorage.GetAsync("strutturaPreferita"));


                        // If the first attempt fails, the same payload with stato "3" is posted
                        // again. If that also fails, a fresh payload with stato "0" is posted as
                        // the last attempt. That makes at most three POSTs, and the method returns
                        // the generic error only when all three fail. Any one success lets the
                        // flow go on to the success message.
                        if (res.stato != "200")
                        {
                            Rest<ResponseAnnullaPrenotazione, object> rest = new Rest<ResponseAnnullaPrenotazione, object>();
                            Response<object> annullaNew = await rest1.ConnessionePost(payload, urlannulla, await SecureStorage.GetAsync("strutturaPreferita"));

                            if (annullaNew.stato != "200")
                            {
                                // The third attempt rebuilds the payload from the booking response
                                // and changes stato to "0".
                                payload = new ResponseAnnullaPrenotazione();
                                payload.cf = response.data.cf;
                                payload.cognome = response.data.cognome;
                                payload.stato = "0";

                                Rest<ResponseAnnullaPrenotazione, object> rest2 = new Rest<ResponseAnnullaPrenotazione, object>();
                                Response<object> annullaLast = await rest2.ConnessionePost(payload, urlannulla, await SecureStorage.GetAsync("strutturaPreferita"));

                                // After three failures the new booking still exists, but the
                                // caller gets stato "500" with the generic message and no booking
                                // id.
                                if (annullaLast.stato != "200")
                                {
                                    errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                                    errorConnessione.data = null;
                                    return errorConnessione;
                                }
                            }

                        }


                    }
                    else
                    {
                        // A missing cancel URL returns ErroreLetturaUrl even though the booking
                        // already succeeded.
                        errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                        errorConnessione.data = null;
                        return errorConnessione;
                    }
                }

                // The success text is the stored "messaggioPrenotazioneComplein" value, " - ", and
                // the new id, saved under "messaggioPrenotazioneSucesso". For example, "Ok" and id
                // "123" give "Ok - 123". If the first key is unset, GetAsync yields null, C#
                // concatenation treats it as empty, and the result is " - 123".
                string messaggioSucesso = await SecureStorage.GetAsync("messaggioPrenotazioneComplein") + " - " + idNewPrenotazione;
                await SecureStorage.SetAsync("messaggioPrenotazioneSucesso", messaggioSucesso);

                // The returned stato and errore come from the booking response, not from any
                // cancellation call. Data is set to "" on success, as opposed to null on most
                // failures.
                errorConnessione.stato = response.stato;
                errorConnessione.errore = response.errore;
                errorConnessione.data = "";

                return errorConnessione;
            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorConfermaSpostamentoWebHospital");
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }

        }

        /// <summary>
        /// Sends a GET with no body to the URL under "annullaPrenotazioneSospesa" and returns the
        /// string response unchanged. Unlike most methods here, its failure paths set data to ""
        /// rather than null.
        /// </summary>
        public static async System.Threading.Tasks.Task<Response<string>> annullaPrenotazioneSospesa()
        {
            Response<string> errorConnessione = new Response<string>();
            errorConnessione.stato = "500";
            try
            {
                if (!await ControlloConnessione())
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                string url = await Xamarin.Essentials.SecureStorage.GetAsync("annullaPrenotazioneSospesa");
                if (!string.IsNullOrWhiteSpace(url))
                {
                    Rest<object, string> rest = new Rest<object, string>();

                    return await rest.ConnessioneGet(url, await SecureStorage.GetAsync("strutturaPreferita"));

                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    // Data is "" here as well, so callers of this method never get a null data
                    // from these local failure paths.
                    errorConnessione.data = "";
                    return errorConnessione;
                }

            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorannullaPrenotazioneSospesa - WebHospital");
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = "";
                return errorConnessione;
            }

        }

        /// <summary>
        /// Builds a payload from the assisted person's fiscal code, surname and name, the requested
        /// codes and the app version, then posts it to the URL under "CreazionePrenotazione". The
        /// decoded ImpegnativaWebHospital response is returned unchanged.
        /// </summary>
        public static async System.Threading.Tasks.Task<Response<ImpegnativaWebHospital>> PresaInCarico(DatiUtenza Assistito, string primoCodice, string secondoCodice = "")
        {
            Response<ImpegnativaWebHospital> impegnativaResponse = new Response<ImpegnativaWebHospital>();
            impegnativaResponse.stato = "500";
            try
            {
                if (!await ControlloConnessione())
                {
                    impegnativaResponse.stato = "503";
                    impegnativaResponse.errore = Vocabolario.MessaggioConnessione;
                    return impegnativaResponse;
                }

                // primoCodice is always added, even if blank, and secondoCodice only when it is
                // not blank. For example, ("X", "") gives ["X"], and ("X", "Y") gives ["X", "Y"].
                List<string> condici = new List<string>
                {
                    primoCodice
                };

                if (!string.IsNullOrWhiteSpace(secondoCodice))
                {
                    condici.Add(secondoCodice);
                }

                // Assistito is dereferenced here, inside the try. A null argument throws, the
                // catch handles it, and the method returns the generic error with stato "500".
                ClassePayload Payload = new ClassePayload()
                {
                    cf = Assistito.codiceFiscale,
                    cognome = Assistito.cognome,
                    nome = Assistito.nome,
                    codici = condici,
                    app_version = Xamarin.Essentials.AppInfo.Version.ToString()
                };

                // The payload is built before the URL is read, so a missing URL still returns
                // ErroreLetturaUrl without sending anything.
                string urlprenotazione = await Xamarin.Essentials.SecureStorage.GetAsync("CreazionePrenotazione");
                if (!string.IsNullOrWhiteSpace(urlprenotazione))
                {
                    Rest<ClassePayload, ImpegnativaWebHospital> rest = new Rest<ClassePayload, ImpegnativaWebHospital>();

                    return await rest.ConnessionePost(Payload, urlprenotazione, await SecureStorage.GetAsync("strutturaPreferita"));

                }
                else
                {
                    impegnativaResponse.errore = Vocabolario.ErroreLetturaUrl;
                    impegnativaResponse.data = null;
                    return impegnativaResponse;
                }

            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorPresaInCarico - WebHospital");
                impegnativaResponse.errore = Vocabolario.messaggioErroreGenerico;
                impegnativaResponse.data = null;
                return impegnativaResponse;
            }

        }


        /// <summary>
        /// Sends a GET to the URL under "StruttureErogatrici" and decodes the reply as
        /// ResponsePrestazioni. Nothing is sent in the body.
        /// </summary>
        public static async System.Threading.Tasks.Task<Response<ResponsePrestazioni>> ControlloPrestazioni()
        {
            Response<ResponsePrestazioni> prestazioneResponse = new Response<ResponsePrestazioni>();
            prestazioneResponse.stato = "500";
            try
            {
                if (!await ControlloConnessione())
                {
                    prestazioneResponse.stato = "503";
                    prestazioneResponse.errore = Vocabolario.MessaggioConnessione;
                    return prestazioneResponse;
                }

                string url = await Xamarin.Essentials.SecureStorage.GetAsync("StruttureErogatrici");
                if (!string.IsNullOrWhiteSpace(url))
                {
                    Rest<object, ResponsePrestazioni> rest = new Rest<object, ResponsePrestazioni>();

                    return await rest.ConnessioneGet(url, await SecureStorage.GetAsync("strutturaPreferita"));

                }
                else
                {
                    prestazioneResponse.errore = Vocabolario.ErroreLetturaUrl;
                    prestazioneResponse.data = null;
                    return prestazioneResponse;
                }

            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorControlloPrestazioni - WebHospital");
                prestazioneResponse.errore = Vocabolario.messaggioErroreGenerico;
                prestazioneResponse.data = null;
                return prestazioneResponse;
            }

        }

        /// <summary>
        /// Posts the whole list of services in a single request to the URL under
        /// "PrimaDisponibilita". The list is serialized as given, so an empty list is still sent.
        /// </summary>
        public static async System.Threading.Tasks.Task<Response<ResponsePrimaDisponibilita>> RicercaPimaDisponibilita(List<PrestazioniWebHospital> prestazioni)
        {
            Response<ResponsePrimaDisponibilita> errorConnessione = new Response<ResponsePrimaDisponibilita>();
            errorConnessione.stato = "500";
            try
            {
                if (!await ControlloConnessione())
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                string urlprenotazione = await Xamarin.Essentials.SecureStorage.GetAsync("PrimaDisponibilita");
                if (!string.IsNullOrWhiteSpace(urlprenotazione))
                {
                    Rest<List<PrestazioniWebHospital>, ResponsePrimaDisponibilita> rest = new Rest<List<PrestazioniWebHospital>, ResponsePrimaDisponibilita>();

                    // The list goes to the server as it arrives. The response's stato and data
                    // reach the caller unchanged.
                    return await rest.ConnessionePost(prestazioni, urlprenotazione, await SecureStorage.GetAsync("strutturaPreferita"));

                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }

            }
            catch (Exception ex)
            {
                // The exception is shown through the shared alert helper before the generic error
                // is returned.
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message,"errorConfermaAppuntamento - WebHospital");
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }

        }

        /// <summary>
        /// This GET version mirrors ProssimaDisponibilitaSpostamento but sends no body. A blank
        /// dataRicerca uses the key "PrimaDisponibilitaOra", and any other value uses "ricercadata"
        /// and passes the date to ConnessioneGet as an extra argument.
        /// </summary>
        public static async System.Threading.Tasks.Task<Response<ResponsePrimaDisponibilita>> ProssimaDisponibilita(string dataRicerca = "")
        {
            Response<ResponsePrimaDisponibilita> errorConnessione = new Response<ResponsePrimaDisponibilita>();
            errorConnessione.stato = "500";
            try
            {
                if (!await ControlloConnessione())
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                string url = "";

                if (string.IsNullOrWhiteSpace(dataRicerca))
                {
                    url = await Xamarin.Essentials.SecureStorage.GetAsync("PrimaDisponibilitaOra");
                }
                else
                {
                    url = await Xamarin.Essentials.SecureStorage.GetAsync("ricercadata");
                }

                if (!string.IsNullOrWhiteSpace(url))
                {
                    Rest<object, ResponsePrimaDisponibilita> rest = new Rest<object, ResponsePrimaDisponibilita>();
                    System.Dynamic.ExpandoObject expo = new System.Dynamic.ExpandoObject();

                    // As in the method above, the blank test is repeated so the overload always
                    // matches the key chosen earlier.
                    if (string.IsNullOrWhiteSpace(dataRicerca))
                        return await rest.ConnessioneGet(url, await SecureStorage.GetAsync("strutturaPreferita"));
                    else
                        return await rest.ConnessioneGet(url, await SecureStorage.GetAsync("strutturaPreferita"), dataRicerca);

                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }

            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorProssimaDisponibilita - WebHospital");
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }

        }

        /// <summary>
        /// Sends a GET with no body to the URL under "ConfermaPrenotazione". The string response is
        /// returned as given, and the caller reads the outcome from its stato.
        /// </summary>
        public static async System.Threading.Tasks.Task<Response<string>> ConfermaAppuntamento()
        {
            Response<string> errorConnessione = new Response<string>();
            errorConnessione.stato = "500";
            try
            {
                if (!await ControlloConnessione())
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                string url = await Xamarin.Essentials.SecureStorage.GetAsync("ConfermaPrenotazione");
                if (!string.IsNullOrWhiteSpace(url))
                {
                    Rest<object, string> rest = new Rest<object, string>();

                    return await rest.ConnessioneGet(url, await SecureStorage.GetAsync("strutturaPreferita"));

                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }

            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorConfermaAppuntamento - WebHospital");
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }

        }

        /// <summary>
        /// Sends a GET to the URL under "listaprestazionierogabili" and decodes the reply into an
        /// ObservableCollection of strings.
        /// </summary>
        public static async System.Threading.Tasks.Task<Response<ObservableCollection<string>>> PrestazioniErogabili()
        {
            Response<ObservableCollection<string>> errorConnessione = new Response<ObservableCollection<string>>();
            errorConnessione.stato = "500";
            try
            {
                if (!await ControlloConnessione())
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                string url = await Xamarin.Essentials.SecureStorage.GetAsync("listaprestazionierogabili");
                if (!string.IsNullOrWhiteSpace(url))
                {
                    Rest<object, ObservableCollection<string>> rest = new Rest<object, ObservableCollection<string>>();

                    return await rest.ConnessioneGet(url, await SecureStorage.GetAsync("strutturaPreferita"));

                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }

            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorPrestazioniErogabili - WebHospital");
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }

        }

        /// <summary>
        /// Works the same way as PresaInCarico, with the same code-list rules and payload fields,
        /// but posts to the URL under "CreazionePrenotazioneASl" and decodes an ImpegnativaAsl. The
        /// storage key must match that spelling exactly.
        /// </summary>
        public static async System.Threading.Tasks.Task<Response<ImpegnativaAsl>> PresaInCaricoASL(DatiUtenza Assistito, string primoCodice, string secondoCodice = "")
        {
            Response<ImpegnativaAsl> impegnativaResponse = new Response<ImpegnativaAsl>();
            impegnativaResponse.stato = "500";
            try
            {
                if (!await ControlloConnessione())
                {
                    impegnativaResponse.stato = "503";
                    impegnativaResponse.errore = Vocabolario.MessaggioConnessione;
                    return impegnativaResponse;
                }

                // As in PresaInCarico, the first code is always sent and the second only when it
                // is not blank.
                List<string> condici = new List<string>
                {
                    primoCodice
                };

                if (!string.IsNullOrWhiteSpace(secondoCodice))
                {
                    condici.Add(secondoCodice);
                }

                ClassePayload Payload = new ClassePayload()
                {
                    cf = Assistito.codiceFiscale,
                    cognome = Assistito.cognome,
                    nome = Assistito.nome,
                    codici = condici,
                    app_version = Xamarin.Essentials.AppInfo.Version.ToString()
                };

                string urlprenotazione = await Xamarin.Essentials.SecureStorage.GetAsync("CreazionePrenotazioneASl");
                if (!string.IsNullOrWhiteSpace(urlprenotazione))
                {
                    Rest<ClassePayload, ImpegnativaAsl> rest = new Rest<ClassePayload, ImpegnativaAsl>();

                    return await rest.ConnessionePost(Payload, urlprenotazione, await SecureStorage.GetAsync("strutturaPreferita"));

                }
                else
                {
                    impegnativaResponse.errore = Vocabolario.ErroreLetturaUrl;
                    impegnativaResponse.data = null;
                    return impegnativaResponse;
                }

            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorPresaInCarico - ASL");
                impegnativaResponse.errore = Vocabolario.messaggioErroreGenerico;
                impegnativaResponse.data = null;
                return impegnativaResponse;
            }

        }

        /// <summary>
        /// Sends a GET to the URL under "StruttureErogatrici", the same key ControlloPrestazioni
        /// reads. The reply is decoded as a list of lists of ASL appointments.
        /// </summary>
        public static async System.Threading.Tasks.Task<Response<List<List<ResponseAppuntamentiPrenotazioneAsl>>>> RicercaPrimaDisponibilitaAsl()
        {
            Response<List<List<ResponseAppuntamentiPrenotazioneAsl>>> errorConnessione = new Response<List<List<ResponseAppuntamentiPrenotazioneAsl>>>();
            errorConnessione.stato = "500";
            try
            {
                if (!await ControlloConnessione())
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                string url = await Xamarin.Essentials.SecureStorage.GetAsync("StruttureErogatrici");
                if (!string.IsNullOrWhiteSpace(url))
                {
                    Rest<object, List<List<ResponseAppuntamentiPrenotazioneAsl>>> rest = new Rest<object, List<List<ResponseAppuntamentiPrenotazioneAsl>>>();

                    return await rest.ConnessioneGet(url, await SecureStorage.GetAsync("strutturaPreferita"));

                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }

            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorPrimaDisponibilita - Asl");
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }

        }

        /// <summary>
        /// Sends a GET to the URL under "listaOfferteStruttureAsl" and decodes a list of ASL
        /// provider facilities. One of these can then be passed to
        /// RicercaDisponibilitaStrutturaAsl.
        /// </summary>
        public static async System.Threading.Tasks.Task<Response<List<ResponseStruttureErogatriciAsl>>> RicercaStruttureErogatriciAsl()
        {
            Response<List<ResponseStruttureErogatriciAsl>> errorConnessione = new Response<List<ResponseStruttureErogatriciAsl>>();
            errorConnessione.stato = "500";
            try
            {
                if (!await ControlloConnessione())
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                string url = await Xamarin.Essentials.SecureStorage.GetAsync("listaOfferteStruttureAsl");
                if (!string.IsNullOrWhiteSpace(url))
                {
                    Rest<object, List<ResponseStruttureErogatriciAsl>> rest = new Rest<object, List<ResponseStruttureErogatriciAsl>>();

                    return await rest.ConnessioneGet(url, await SecureStorage.GetAsync("strutturaPreferita"));

                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }

            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorRicercaStruttureErogatrici - Asl");
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }

        }

        /// <summary>
        /// Posts the given facility to the URL under "StruttureErogatrici". Because Rest is
        /// declared with object as the request type, struttura is passed as object, and the reply
        /// is decoded as a list of ASL appointments.
        /// </summary>
        public static async System.Threading.Tasks.Task<Response<List<ResponseAppuntamentiPrenotazioneAsl>>> RicercaDisponibilitaStrutturaAsl(ResponseStruttureErogatriciAsl struttura)
        {
            Response<List<ResponseAppuntamentiPrenotazioneAsl>> errorConnessione = new Response<List<ResponseAppuntamentiPrenotazioneAsl>>();
            errorConnessione.stato = "500";
            try
            {
                if (!await ControlloConnessione())
                {
                    errorConnessione.stato = "503";
                    errorConnessione.errore = Vocabolario.MessaggioConnessione;
                    return errorConnessione;
                }

                string urlprenotazione = await Xamarin.Essentials.SecureStorage.GetAsync("StruttureErogatrici");
                if (!string.IsNullOrWhiteSpace(urlprenotazione))
                {
                    Rest<object, List<ResponseAppuntamentiPrenotazioneAsl>> rest = new Rest<object, List<ResponseAppuntamentiPrenotazioneAsl>>();

                    return await rest.ConnessionePost(struttura, urlprenotazione, await SecureStorage.GetAsync("strutturaPreferita"));

                }
                else
                {
                    errorConnessione.errore = Vocabolario.ErroreLetturaUrl;
                    errorConnessione.data = null;
                    return errorConnessione;
                }

            }
            catch (Exception ex)
            {
                await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorRicercaDisponibilitaStruttura - Asl");
                errorConnessione.errore = Vocabolario.messaggioErroreGenerico;
                errorConnessione.data = null;
                return errorConnessione;
            }

        }




    }
}
