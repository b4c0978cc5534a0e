/*
 * WebHospital prescription: the shared header fields plus a list of WebHospital services.
 */
using System.Collections.Generic;

namespace AlleLin.Models.Prenotazione.WebHospital
{
    public class ImpegnativaWebHospital : Impegnativa
    {
        public List<PrestazioniWebHospital> prestazioni { get; set; }
    }
}
