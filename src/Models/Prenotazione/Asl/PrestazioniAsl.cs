/*
 * ASL service: the shared description and codes, plus catalogue, id, SSN and branch codes, all as
 * strings.
 */
namespace AlleLin.Models.Prenotazione.Asl
{
    public class PrestazioniAsl : Prestazioni
    {
        public string codCatalogo { get; set; }
        public string idPrestazione { get; set; }
        public string codiceSsnPrestazione { get; set; }
        public string codiceBranca { get; set; }
    }
}
