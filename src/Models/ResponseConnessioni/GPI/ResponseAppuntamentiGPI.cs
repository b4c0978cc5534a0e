/*
 * GPI appointment row used in ResponsePagamentiGPI, with string date and time (the time starting
 * empty rather than null) and a GPI clinic giving unit, code, description and facility name.
 */
namespace AlleLin.Models.ResponseConnessioni.GPI
{
    public class ListAppuntamentiGPI
    {
        public string codAppuntamento { get; set; }
        public string desPrestazione { get; set; }
        public string codPrestazione { get; set; }
        public string dataAppuntamento { get; set; }
        public string oraAppuntamento { get; set; } = string.Empty;

        public AmbulatorioGPI ambulatorio { get; set; }
    }

    public class AmbulatorioGPI
    {
        public string unitaOperativa { get; set; }
        public string codAmbulatorio { get; set; }
        public string descrizione { get; set; }
        public string nomeStruttura { get; set; }
    }
}
