/*
 * A booking record made of string fields plus nested RepartoAlpi and DatiUtenza objects. Two
 * computed properties derive display values, and Newtonsoft.Json skips them when serializing.
 */
using AlleLin.Models.Utenze;
using Newtonsoft.Json;

namespace AlleLin.Models.Alpi
{
    public class PrenotazioneAlpi
    {
        public string codPrestazione { get; set; }
        public string desPrestazione { get; set; }
        public string giorno { get; set; }
        public string data { get; set; }
        public string ora { get; set; }
        public string orarioDaVisualizzare { get; set; }
        public string postiLiberi { get; set; }
        public string importo { get; set; }
        public string matricola { get; set; }
        public string medico { get; set; }
        public RepartoAlpi reparto { get; set; }
        public DatiUtenza assistito { get; set; }

        [JsonIgnore]
        public string giornoNumero
        {
            get 
            {
                // This tests desPrestazione but reads data, so data needs at least two characters
                // whenever desPrestazione is not blank; for example, "12xx" gives "12".
                if (!string.IsNullOrWhiteSpace(desPrestazione))
                    return (data.Substring(0,2));
                return "";
            }
        }

        [JsonIgnore]
        public bool postiLiberiBool
        {
            get
            {
                // True for any non-blank text, including "0".
                if (string.IsNullOrWhiteSpace(postiLiberi))
                    return false;
                return true;
            }
        }
    }
}
