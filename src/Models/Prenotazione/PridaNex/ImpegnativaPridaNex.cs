using System.Collections.Generic;

namespace AlleLin.Models.Prenotazione.PridaNex

{
    /// <summary>
    /// Welsano prescription; its services do not derive from Prestazioni.
    /// </summary>
    public class ImpegnativaPridaNex : Impegnativa
    {
        public List<PrestazioniPridaNex> prestazioni { get; set; }
    }


    /// <summary>
    /// Welsano service with catalogue and national codes only.
    /// </summary>
    public class PrestazioniPridaNex
    {
        public string desPrestazione { get; set; }
        public string codCatalogo { get; set; }
        public string codNazionale { get; set; }

        public string idPrestazione { get; set; }
    }

    /// <summary>
    /// A slot proposal from Welsano, naming doctor, sub-clinic and tariff.
    /// </summary>
    public class ListaPropostePridaNex
    {
        public string nomeMedico { get; set; }
        public string cognomeMedico { get; set; }
        public string indirizzoSubAmbulatorio { get; set; }
        public string idSubAmbulatorio { get; set; }
        public string codiceMedico { get; set; }
        public string codProdPrest { get; set; }
        /// <summary>
        /// Tariff and date stay strings as sent.
        /// </summary>
        public string tariffa { get; set; }
        public string dataAppuntamento { get; set; }
        /// <summary>
        /// The id to send back when booking this proposal.
        /// </summary>
        public string idAppuntamento { get; set; }
        public string desPrestazione { get; set; }
        public string desStruttura { get; set; }
        public string desAmbulatorio { get; set; }
        public string idPrestazione { get; set; }
        public string codiceStruttura { get; set; }
        public string idAmbulatorio { get; set; }
        public string codiceBranca { get; set; }
        public string tipoSubAmbulatorio { get; set; }
    }
}
