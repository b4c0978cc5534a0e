/*
 * ASL booking response for one prescription: a booking header with amount, receipt flag and cancel
 * and move permissions, plus a list of appointments, each pointing to an ASL clinic. Dates and the
 * amount stay strings as received. dataPrimoAppuntamento is the only member kept out of JSON.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace AlleLin.Models.ResponseConnessioni.Asl
{
    public class ResponseAppuntamentiAsl
    {
        public string nre { get; set; }
        public string dataDiPrenotazione { get; set; }
        public string dataEmissioneRicetta { get; set; }
        public string classePriorita { get; set; }
        public string idTransazione { get; set; }
        public string importo { get; set; }
        public bool stampaRicevuta { get; set; }
        public string messaggioAnnullamento { get; set; }
        public string messaggioSpostamento { get; set; }
        public bool abilitaAnnullamento { get; set; }
        public bool abilitaSpostamento { get; set; }
        public string data { get; set; }
        public string codice_impegnativa { get; set; }

        /// <summary>
        /// Skipped by System.Text.Json, so it stays DateTime.MinValue until application code sets
        /// it.
        /// </summary>
        [JsonIgnore]
        public DateTime dataPrimoAppuntamento { get; set; }

        public List<ListAppuntamentiAsl> appuntamenti { get; set; }
    }

    public class ListAppuntamentiAsl
    {
        public string codAppuntamento { get; set; }
        public string desPrestazione { get; set; }
        public string codPrestazione { get; set; }
        public string nota { get; set; }
        public bool booleanNota { get; set; }
        public string dataAppuntamento { get; set; }
        public string posizioneInCoda { get; set; }
        /// <summary>
        /// Starts empty rather than null, so a time the JSON omits reads as an empty string.
        /// </summary>
        public string oraAppuntamento { get; set; } = string.Empty;

        /// <summary>
        /// Resolves to the Ambulatorio declared below in this namespace, not the FennoDex one.
        /// </summary>
        public Ambulatorio ambulatorio { get; set; }
    }





    /// <summary>
    /// ASL clinic location; a separate class with the same name exists in the FennoDex namespace.
    /// </summary>
    public class Ambulatorio
    {
        public string unitaOperativa { get; set; }
        public string codAmbulatorio { get; set; }
        public string descrizione { get; set; }
        public string nomeStruttura { get; set; }
        public string ubicazioneStruttura { get; set; }
    }
}
