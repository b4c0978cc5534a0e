/*
 * FennoDex earliest-slot offer, and a rescheduling response that reuses the FennoDex booking
 * header but swaps its appointment list for slot offers. The derived class also carries the new
 * clinic and slot identifiers and a phone number.
 */
using System.Collections.Generic;

namespace AlleLin.Models.ResponseConnessioni.FennoDex
{
    /// <summary>
    /// Earliest free slot offered by FennoDex, carrying the ids needed to book or move an
    /// appointment.
    /// </summary>
    public class ResponsePrimaDisponibilitaFennoDex
    {
        public string idAppuntamento { get; set; }
        public string desPrestazione { get; set; }
        public string desStruttura { get; set; }
        public string desAmbulatorio { get; set; }
        public string idPrestazione { get; set; }
        public string idPrestazioneAnagrafica { get; set; }
        public string codiceStruttura { get; set; }
        public string idAmbulatorio { get; set; }
        public string codiceBranca { get; set; }
        public string dataAppuntamento { get; set; }
        public string convenzione { get; set; }
        public string codCatalogo { get; set; }
        public string importo { get; set; }
        public string costo { get; set; }
    }

    public class ResponseSpostamentoPrimaDispCyriDex : ResponseAppuntamentiCyriDex
    {
        /// <summary>
        /// Hides the base appuntamenti with new; the base list still exists separately, and code
        /// that sees this object as ResponseAppuntamentiCyriDex reads the base list.
        /// </summary>
        public new List<ResponsePrimaDisponibilitaFennoDex> appuntamenti { get; set; }
        public string identificativoAmbulatorioNew { get; set; }
        public string identificativoPrimaDispNew { get; set; }
        public string cellulare { get; set; }

        /// <summary>
        /// Also hidden with new, so a call through a base-typed reference runs the base copy
        /// instead. This version copies the same header fields except id_ambulatorio and
        /// data_prenotazione, and leaves the base appuntamenti as it was.
        /// </summary>
        public new void CopiaResponseSenzaListAppuntamenti(ResponseAppuntamentiCyriDex app)
        {
            nre = app.nre;
            classePriorita = app.classePriorita;
            dataEmissioneRicetta = app.dataEmissioneRicetta;
            tipoPrenotazione = app.tipoPrenotazione;
            dataDiPrenotazione = app.dataDiPrenotazione;
            dataAccettazione = app.dataAccettazione;
            idTransazione = app.idTransazione;
            abilitaAnnullamento = app.abilitaAnnullamento;
            abilitaSpostamento = app.abilitaSpostamento;
            convenzione = app.convenzione;
            stampaRicevuta = app.stampaRicevuta;
            messaggioAnnullamento = app.messaggioAnnullamento;
            messaggioSpostamento = app.messaggioSpostamento;

            appuntamenti = new List<ResponsePrimaDisponibilitaFennoDex>();
        }
    }
}
