/*
 * Department and operating unit with doctor and location, its coordinates kept as strings; the
 * WebHospital namespace holds a separate class with the same fields.
 */
namespace AlleLin.Models.Prenotazione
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
