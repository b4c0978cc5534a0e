/*
 * Bookable service entry pairing an integer code with its description.
 */
namespace AlleLin.Models.PrestazioniPrenotabili
{
    public class PrestazioniDisponibiliModel
    {
        public int codice { get; set; }

        public string descrizione { get; set; }
    }
}
