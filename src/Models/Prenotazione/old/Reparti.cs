/*
 * Older department extending RepartiwebHospital with location, facility, doctor name and
 * description.
 */
namespace AlleLin.Models.Prenotazione.old
{
    public class Reparti : RepartiwebHospital
    {
        public string ubicazioneReparto { get; set; }
        public string nomeStruttura { get; set; }
        public string nomeMedico { get; set; }

        public string descrizione { get; set; }
    }
}
