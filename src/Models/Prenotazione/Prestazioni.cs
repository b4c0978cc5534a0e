/*
 * Base service with description and codes, extended by the ASL and WebHospital service classes.
 */
namespace AlleLin.Models.Prenotazione
{
    public class Prestazioni
    {
        public string desPrestazione { get; set; }
        public string codNazionale { get; set; }
        public string codPrestazione { get; set; }
    }
}
