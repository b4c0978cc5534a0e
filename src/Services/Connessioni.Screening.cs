using AlleLin.Models;
using AlleLin.Models.ClasseVocabolario;
using AlleLin.Models.ResponseConnessioni.Asl.Screening;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace AlleLin.Services;

/// <summary>
/// Questa classe ha tutte le connessioni all'api di DALRIRIX e alle chiamate alle seconde applicazioni
/// </summary>
public static partial class Connessioni
{
    /// <summary>
    /// Questo metodo effettua la lettura degli screening abilitati sull'AUSL 
    /// </summary>
    /// <param name="utente"><i>datiUtenza</i> che ha il numero di tessera </param>
    /// <returns>un oggetto di tipo Response che al suo interno ha tutte le informazioni sugli screening si o no, la risposta dell API , 
    /// e nel campo errore c'è una stringa troccata che rappresenta che tipo di screening è disponibile o solo se si è eligibili, il campo errore
    /// è nullable quindi se non ci sono errori li il dato viene troccato</returns>
    public static async Task<Response<ResponseScreening>> Screening(Models.Utenze.DatiUtenza utente)
    {
        Response<ResponseScreening> response = new Response<ResponseScreening>(); // creo la risposta
        // Starts as "500" so that any path that does not replace it reports failure; only the
        // offline branch sets "503", and a successful call takes its status from the returned
        // response.
        response.stato = "500"; // imposto la risposta a 500 e secondo il flusso camberà in caso di problemi 
                                //(idealmente il 200 dovrebbe definirlo lui)
        try
        {
            if (await ControlloConnessione().ConfigureAwait(true))// controllo la connessione a internet
            {
                // Both reads come from SecureStorage, so without stored access data the request is
                // never sent and the caller gets a read error with status still "500".
                var infoScreening = await SecureStorage.GetAsync("infoScreening").ConfigureAwait(true);  // recupero i dati di accesso dell'AUSL

                if (!string.IsNullOrWhiteSpace(infoScreening))                     // controllo che non siano a null
                {
                    // Wrapping the user in an ExpandoObject sends the body as an object whose
                    // single "assistito" property holds the user data.
                    dynamic assistito = new System.Dynamic.ExpandoObject();        // creo un dynamic object per poter formattare come
                                                                                   // voglio la struttura
                    assistito.assistito = utente;                                  // assegno alla classe assistitp la struttura utente

                    Rest<dynamic, ResponseScreening> chiamata = new Rest<dynamic, ResponseScreening>(); // creo l'oggetto rest 

                    var infoPreferite = 
                        await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true); // info dell'ausl selezionata dall'utente

                    // This replaces the whole response object, so the "500" set above survives
                    // only if the call itself leaves it there.
                    response = await chiamata.ConnessionePost(
                        assistito,
                        infoScreening,
                        infoPreferite).ConfigureAwait(true); // effettuo la chiamata

                }
                else response.errore = Vocabolario.ErroreLetturaUrl; // nel caso non ci sia la memorizzazione del token...
            }
            else
            {
                response.stato = "503"; // non ho accesso a internet 
                response.errore = Vocabolario.MessaggioConnessione;
            }
        }
        catch (Exception ex)
        {
            // Any exception, including a SecureStorage failure, is shown to the user and then
            // turned into the generic message with status "500".
            await DisplayAlertStatic.DisplayAllertCatch(ex.Message, "errorRecuperoPassword", true).ConfigureAwait(true);
            response.errore = Vocabolario.messaggioErroreGenerico; // stampo l'errore
        }
        return response; // ritorno la rispsoa con i dati e eventuali errori



    }
}
