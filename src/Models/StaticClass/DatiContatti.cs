/*
 * Keeps the contact lists and the main user in static properties shared across the app, and
 * refreshes them from the service layer. UtenzaPrincipaleContatti asks for the contact list and
 * then for the main contact. It replaces the stored values only when both replies carry no error;
 * otherwise it shows an alert, returns false and leaves earlier values in place. RiceviUtenze
 * repeats that load until it succeeds or its retries run out.
 */
using AlleLin.Models.Utenze;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace AlleLin.Models.StaticClass
{
    public static class DatiContatti
    {
        public static ObservableCollection<DatiUtenza> ListaContatti { get; set; } = new ObservableCollection<DatiUtenza>();
        public static ObservableCollection<DatiUtenza> ListaContattiUtentePrincipale { get; set; } = new ObservableCollection<DatiUtenza>();
        public static DatiUtenza UtenzaPrincipale { get; set; } = new DatiUtenza();

        /// <summary>
        /// The main contact is requested only after the list call succeeds, so a list error skips
        /// the second call entirely.
        /// </summary>
        public static async Task<bool> UtenzaPrincipaleContatti()
        {
            try
            {
                var response = await Services.Connessioni.ListaContatti();
                if (string.IsNullOrWhiteSpace(response.errore))
                {
                    var pricipaleResponse = await Services.Connessioni.DatiContattoPrincipale();
                    if (string.IsNullOrWhiteSpace(pricipaleResponse.errore))
                    {
                        UtenzaPrincipale = pricipaleResponse.data;
                        ListaContatti = response.data;
                        // A separate collection is built from the list so that appending the main
                        // contact below does not add it to ListaContatti; both collections still
                        // hold the same DatiUtenza objects, with the main user last.
                        ListaContattiUtentePrincipale = new ObservableCollection<DatiUtenza>(response.data);
                        ListaContattiUtentePrincipale.Add(UtenzaPrincipale);
                        return true;
                    }
                    else
                    {
                        await Services.DisplayAlertStatic.DisplayAllertMessage(pricipaleResponse.errore, true);
                    }
                }
                else
                {
                    await Services.DisplayAlertStatic.DisplayAllertMessage(response.errore, true);
                }
                return false;
            }
            catch (Exception errorGeneric)
            {
                await Services.DisplayAlertStatic.DisplayAllertCatch(errorGeneric.Message, "UtenzaPrincipaleContatti", true);
                return false;
            }
        }

        public static async Task<bool> RiceviUtenze()
        {
            // One call is made, then up to three more if it fails, so at most four attempts and
            // four alerts; esito starts true so that a first success skips the loop.
            int count = 0;
            bool esito = true;

            if (!await UtenzaPrincipaleContatti())
            {
                while (count < 3)
                {
                    count++;
                    esito = false;
                    if (await UtenzaPrincipaleContatti())
                    {
                        esito = true;
                        break;
                    }
                }
            }
            if (esito)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
