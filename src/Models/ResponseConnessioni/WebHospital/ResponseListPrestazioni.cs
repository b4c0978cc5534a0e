/*
 * WebHospital service that also holds a list of sub-services, starting empty, so one entry can
 * group further services.
 */
using AlleLin.Models.Prenotazione.WebHospital;
using System.Collections.Generic;

namespace AlleLin.Models.ResponseConnessioni.WebHospital
{
    public class ResponseListPrestazioni : PrestazioniWebHospital
    {
        public List<PrestazioniWebHospital> listaPrestazioni { get; set; } = new List<PrestazioniWebHospital>();
    }
}
