/*
 * WebHospital department and operating unit with doctor and location as strings; it has the same
 * fields as the Prenotazione Reparti but is a distinct type.
 */
namespace AlleLin.Models.Prenotazione.WebHospital
{
    public class Reparti
    {
        public string codUnitaOp { get; set; }
        public string codReparto { get; set; }
        public string desReparto { get; set; }
        public string desUnitaOp { get; set; }
        public string latitudine { get; set; }
        public string longitudine { get; set; }
        public string nomeMedico { get; set; }
        public string ubicazioneReparto { get; set; }
        public string ubicazioneUnitaOp { get; set; }
    }
}
