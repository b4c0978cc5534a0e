/*
 * ASL screening response: a note plus an observable list of screening services, each with contract
 * ids, sex and nullable minimum and maximum ages that are null when the JSON gives no value.
 */
using System.Collections.ObjectModel;

namespace AlleLin.Models.ResponseConnessioni.Asl.Screening
{
   public class ResponseScreening
    {
        public string note { get; set; }
        public ObservableCollection<ListScreening> screening { get; set; }

    }

    public class ListScreening
    {
        public int? idPrestazione { get; set; }
        public int? idContratto { get; set; }
        public int? idPrestPerContratto { get; set; }
        public string codicePrestazione { get; set; }
        public string desPrestazione { get; set; }
        public string sesso { get; set; }
        public int? etaMin { get; set; }
        public int? etaMax { get; set; }
    }
}
