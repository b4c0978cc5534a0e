/*
 * Welsano booking response: a header with payment state (pagato, date, type, and amount and price
 * as strings), acceptance and SSOL request ids, a receipt flag and cancel and move permissions,
 * plus a list of appointments. Each appointment repeats booking-level values such as nre,
 * codiceFiscale and priority, and adds ticket, payment, VAT and its Welsano clinic.
 */
using AlleLin.Models.ResponseConnessioni.WebHospital;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace AlleLin.Models.ResponseConnessioni.PridaNex
{
    /// <summary>
    /// ASL Welsano booking, including payment state and receipt flags.
    /// </summary>
    public class ResponseAppuntamentiPridaNex
    {
        public string nre { get; set; }
        public string dataPrenotazione { get; set; }
        public string dataEmissioneRicetta { get; set; }
        public string dataPagamento { get; set; }
        public string tipoPagamento { get; set; }
        public string codiceFiscale { get; set; }
        public string classePriorita { get; set; }
        /// <summary>
        /// importo and prezzo are separate strings; nothing in this class ties one to the other.
        /// </summary>
        public string importo { get; set; }
        public string idTransazione { get; set; }
          public bool stampaRicevuta { get; set; }
        public string messaggioAnnullamento { get; set; }
        public string data { get; set; }
        public string codice_impegnativa { get; set; }
        public string idAccettazione { get; set; }
        public string tipoEntita { get; set; }
        public string idRichiestaSSOL { get; set; }
        public string messaggioSpostamento { get; set; }
        public bool abilitaSpostamento { get; set; }
        public bool abilitaAnnullamento { get; set; }
        public bool pagato { get; set; }
        public string prezzo { get; set; }

        /// <summary>
        /// Skipped by System.Text.Json; DateTime.MinValue until application code sets it.
        /// </summary>
        [JsonIgnore]
        public DateTime dataPrimoAppuntamento { get; set; }

        public List<ListAppuntamentiPridaNex> appuntamenti { get; set; }
    }

    /// <summary>
    /// One Welsano appointment; it repeats booking-level data such as nre and codiceFiscale for
    /// each row.
    /// </summary>
    public class ListAppuntamentiPridaNex
    {
        public string nota { get; set; }
        public bool booleanNota { get; set; }
        public string idStruttura { get; set; }
        public string desStruttura { get; set; }
        public string idAccettazione { get; set; }
        public string faseAccettazione { get; set; }
        public string progressivoImpegnativa { get; set; }
        public string codiceFiscale { get; set; }
        public string nre { get; set; }
        public string dataPrenotazione { get; set; }
        /// <summary>
        /// ticket, pagamento and iva are strings and need parsing before any arithmetic.
        /// </summary>
        public string ticket { get; set; }
        public string pagamento { get; set; }
        public string iva { get; set; }
        public string dataPrescrizione { get; set; }
        /// <summary>
        /// A string here, while the older Appuntamenti keeps sub as an int.
        /// </summary>
        public string sub { get; set; }


        public string desSubAmbulatorio { get; set; }
        public string desAmbulatorio { get; set; }


        public string tipoPrestazione { get; set; }
        public string codPrestazione { get; set; }
        public string codPrestazioneAz { get; set; }
        public string desPrestazione { get; set; }
        public string dataAppuntamento { get; set; }
        /// <summary>
        /// No initial value, unlike the ASL and FennoDex rows, so it is null when the JSON omits
        /// the time.
        /// </summary>
        public string oraAppuntamento { get; set; }
        public string classePriorita { get; set; }
        public string dataCompilazione { get; set; }
        public string dataPagamento { get; set; }
        public string tipoPagamento { get; set; }

        /// <summary>
        /// desStruttura appears both on this clinic and on the row itself; deserialization fills
        /// the two independently.
        /// </summary>
        public AmbulatorioPridaNex ambulatorio { get; set; }
    }

    /// <summary>
    /// Welsano clinic, which also names the doctor.
    /// </summary>
    public class AmbulatorioPridaNex
    {
        public string descrizione { get; set; }
        public string nomeStruttura { get; set; }
        public string nomeMedico { get; set; }
        public string desStruttura { get; set; }
    }
}
