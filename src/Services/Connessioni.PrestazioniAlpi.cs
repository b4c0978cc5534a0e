/*
 * Fetches the Prestazioni list. It checks connectivity, reads the endpoint and the preferred
 * structure from SecureStorage, builds a dynamic parameter object from the optional doctor and
 * search text, and posts it through Rest. Failures come back as a Response with stato and errore
 * set instead of as exceptions.
 */
using System;
using System.Dynamic;
using AlleLin.Models.Alpi;
using Refit;
using Xamarin.Essentials;
using AlleLin.Models.ClasseVocabolario;
using System.Threading.Tasks;
using AlleLin.Models;
using System.Text.Json;
using System.Collections.ObjectModel;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        public static async Task<Response<ObservableCollection<Prestazioni>>> ListaPrestazioniAlpi(Medici medico = null, string prest = null)
        {
            Response<ObservableCollection<Prestazioni>> lista = new Response<ObservableCollection<Prestazioni>>();
            // Status 500 is kept when the stored endpoint is blank or an exception is caught; only
            // the offline path changes it, to 503.
            lista.stato = "500";

            try
            {
                bool connesso = await ControlloConnessione().ConfigureAwait(true);

                if (!connesso)
                {
                    lista.stato = "503";
                    lista.errore = Vocabolario.MessaggioConnessione;
                    return lista;
                }

                // A null or whitespace value here means no request is sent and ErroreLetturaUrl is
                // returned.
                string lst = await SecureStorage.GetAsync("listaPrestazioniAlpi").ConfigureAwait(true);

                if (!string.IsNullOrWhiteSpace(lst))
                {
                    Rest<object, ObservableCollection<Prestazioni>> connessione = new Rest<object, ObservableCollection<Prestazioni>>();

                    dynamic parametri = new ExpandoObject();

                    if (medico != null)
                    {
                        // matricola is added only when a doctor is given; otherwise the posted
                        // object has no such property.
                        parametri.matricola = medico.matricola;
                    }

                    if (!string.IsNullOrWhiteSpace(prest))
                    {
                        parametri.desbprest = prest;
                    }
                    else
                    {
                        // desbprest is always present, so the filter field is sent even without
                        // search text.
                        parametri.desbprest = "";
                    }


                    var strutt = await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true);


                    // On this path the Rest result is returned as is, so its stato and errore
                    // replace the defaults set on lista.
                    return await connessione.ConnessionePost(parametri, lst, strutt).ConfigureAwait(true);
                }
                else
                {
                    lista.errore = Vocabolario.ErroreLetturaUrl;
                }
            }
            catch (Exception e)
            {
                // The exception message is shown to the user, and the caller gets only the generic
                // message.
                await DisplayAlertStatic.DisplayAllertCatch(e.Message, "errorListaMediciAlpi - ").ConfigureAwait(true);

                lista.errore = Vocabolario.messaggioErroreGenerico;
            }

            return lista;
        }
    }
}
