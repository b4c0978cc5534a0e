/*
 * WebHospital earliest-availability response that splits exams into available and unavailable
 * observable lists; each entry is a WebHospital service plus transaction id, weekday, date and
 * time as strings.
 */
using AlleLin.Models.Prenotazione.WebHospital;
using System.Collections.ObjectModel;

namespace AlleLin.Models.ResponseConnessioni.WebHospital
{
    public class ResponsePrimaDisponibilita
    {
        public ObservableCollection<primaDisponibilita> esamiDisponibili { get; set; }
        public ObservableCollection<primaDisponibilita> esamiNonDisponibili { get; set; }
    }

    public class primaDisponibilita : PrestazioniWebHospital
    {
        public string idTransazione { get; set; }
        public string giornoDellaSettimana { get; set; }
        public string data { get; set; }
        public string ora { get; set; }
    }
}
