/*
 * Base prescription header extended by the ASL, WebHospital and Welsano prescriptions; every
 * field, dates included, is a string.
 */
namespace AlleLin.Models.Prenotazione
{
    public class Impegnativa
    {
        public string nre { get; set; }
        public string dataEmissioneRicetta { get; set; }
        public string classePriorita { get; set; }
        public string codiceEsenzione { get; set; }

    }
}
