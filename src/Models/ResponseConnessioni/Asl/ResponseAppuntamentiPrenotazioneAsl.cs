/*
 * ASL appointment offered for booking, carrying the structure, clinic, service and branch ids
 * needed to book it; its note field is the capitalised Nota, unlike nota on other rows.
 */
namespace AlleLin.Models.ResponseConnessioni.Asl
{
    public class ResponseAppuntamentiPrenotazioneAsl
    {
        public string idAppuntamento { get; set; }
        public string desPrestazione { get; set; }
        public string desStruttura { get; set; }
        public string desAmbulatorio { get; set; }
        public string idPrestazione { get; set; }
        public string codiceStruttura { get; set; }
        public string idAmbulatorio { get; set; }
        public string codiceBranca { get; set; }
        public string dataAppuntamento { get; set; }
        public bool booleanNota { get; set; }
        public string Nota { get; set; }
    }
}
