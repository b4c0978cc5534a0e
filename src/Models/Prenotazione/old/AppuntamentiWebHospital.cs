/*
 * Flat older appointment record that puts patient, booking, department, facility and service data
 * in one class. Codes, counters and the amount are ints, while dates, times, coordinates and
 * document fields are strings. Appuntamenti extends it with service and department details.
 */
namespace AlleLin.Models.Prenotazione.old
{
    public class AppuntamentiWebHospital
    {
        /// <summary>
        /// An int here, while the department classes keep codReparto as a string, so values need
        /// converting between them.
        /// </summary>
        public int codReparto { get; set; }
        public int codagenda { get; set; }
        public int codappuntamento { get; set; }
        public int codassistito { get; set; }
        public int coddisp { get; set; }
        public int codfascia { get; set; }
        public string codiceCatalogo { get; set; }
        public string codiceImpegnativa { get; set; }
        public string codicefiscale { get; set; }
        public string cognome { get; set; }
        public string dataEmissioneRicetta { get; set; }
        public string dataaccettazione { get; set; }
        public string desUnitaOperativa { get; set; }
        public string descrizione { get; set; }
        public string latitudine { get; set; }
        public string longitudine { get; set; }
        public string nome { get; set; }
        public string nomeMedico { get; set; }
        public string nomeStruttura { get; set; }
        public string nota { get; set; }
        public string oraappuntamento { get; set; }
        public int posto { get; set; }
        public int progcedolino { get; set; }
        public string progdocumento { get; set; }
        public int progprenotazione { get; set; }
        public string termid { get; set; }
        public string tipodocumento { get; set; }
        public string tipoprenotazione { get; set; }
        /// <summary>
        /// An int, so it holds whole numbers only.
        /// </summary>
        public int totimporto { get; set; }
        public string ubicazioneReparto { get; set; }
        public string ubicazioneUnita { get; set; }
        public string unitaOperativa { get; set; }
        public int posizione { get; set; }
        public int codprest { get; set; }
        public string codnazionale { get; set; }
        public string codregionale { get; set; }
        /// <summary>
        /// A separate member from the int codappuntamento, since C# names are case-sensitive; this
        /// one holds a string.
        /// </summary>
        public string codAppuntamento { get; set; }

    }
}
