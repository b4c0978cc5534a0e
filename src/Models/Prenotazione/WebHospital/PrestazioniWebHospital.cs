/*
 * WebHospital service adding a department, regional code, booking ids and a note to the shared
 * service fields, plus display-only state.
 */
using AlleLin.Models.ClasseVocabolario;
using System.Text.Json.Serialization;

namespace AlleLin.Models.Prenotazione.WebHospital
{
    public class PrestazioniWebHospital : Prestazioni
    {



        /// <summary>
        /// Resolves to the WebHospital Reparti of this namespace and starts as an empty instance.
        /// </summary>
        public Reparti reparto { get; set; } = new Reparti();


        /// <summary>
        /// The JsonIgnore members are screen state skipped by System.Text.Json; messaggioClick
        /// starts with the Vocabolario text.
        /// </summary>
        [JsonIgnore]
        public bool IsVisiblecolorDesPrestRed { get; set; }
        [JsonIgnore]
        public bool IsVisiblecolor { get; set; } = true;
        [JsonIgnore]
        public bool IsVisibleMessaggioClick { get; set; }
        [JsonIgnore]
        public string messaggioClick { get; set; } = Vocabolario.MessaggioCambiaPrestazioneReparto;

        public string codRegionale { get; set; }


        public string idPrenotazione { get; set; }
        public string progPrenotazione { get; set; }

        public string nota { get; set; }
        public bool booleanNota { get; set; }
    }
}
