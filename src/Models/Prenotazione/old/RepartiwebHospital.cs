/*
 * Older department base with code, unit, string coordinates and a repartoScelto flag for the
 * chosen department.
 */
namespace AlleLin.Models.Prenotazione.old
{
    public class RepartiwebHospital
    {
        public string codReparto { get; set; }
        public string unitaOperativa { get; set; }
        public string ubicazioneUnita { get; set; }
        public string latitudine { get; set; }
        public string longitudine { get; set; }
        public bool repartoScelto { get; set; }
    }
}
