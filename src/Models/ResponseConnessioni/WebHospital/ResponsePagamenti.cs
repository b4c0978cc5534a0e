/*
 * Payment response extending the WebHospital booking with document, acceptance and request ids.
 */
using AlleLin.Models.Prenotazione.WebHospital;

namespace AlleLin.Models.ResponseConnessioni.WebHospital
{
    public class ResponsePagamenti : ResponseAppuntamenti
    {
        /// <summary>
        /// Hides the inherited importo; CopiaResponseSenzaListAppuntamenti and base-typed code use
        /// the base property, not this one.
        /// </summary>
        public string importo { get; set; }
        public string tipoDocumento  { get; set; }
        public string annoDocumento { get; set; }
        public string progDocumento { get; set; }
        public string idAccettazione { get; set; }
        public string tipoEntita { get; set; }
        public string idRichiestaSSOL { get; set; }


    }
}
