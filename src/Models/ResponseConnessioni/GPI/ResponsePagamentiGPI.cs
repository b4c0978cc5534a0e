using System.Collections.Generic;
using Newtonsoft.Json;

namespace AlleLin.Models.ResponseConnessioni.GPI
{
    /// <summary>
    /// GPI payment summary for one prescription; the total (importoTotale) stays a string as sent.
    /// </summary>
    public class ResponsePagamentiGPI
    {
        public string nre { get; set; }
        public string dataEmissioneRicetta { get; set; }
        public string classePriorita { get; set; }
        public string idTransazione { get; set; }
        [JsonProperty("importoTotale")]
        public string importo { get; set; }

        /// <summary>
        /// Null when the backend omits the list.
        /// </summary>
        public List<ListAppuntamentiGPI> appuntamenti { get; set; }
    }
}
