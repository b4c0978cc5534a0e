/*
 * WebHospital service response split into two observable collections, erogabili and nonErogabili,
 * each holding ResponseListPrestazioni entries.
 */
using AlleLin.Models.Prenotazione.old;
using AlleLin.Models.Prenotazione.WebHospital;
using System.Collections.ObjectModel;

namespace AlleLin.Models.ResponseConnessioni.WebHospital
{
    public class ResponsePrestazioni
    {
        public ObservableCollection<ResponseListPrestazioni> erogabili { get; set; }
        public ObservableCollection<ResponseListPrestazioni> nonErogabili { get; set; }
    }
}
