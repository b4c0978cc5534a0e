/*
 * Base user record exchanged as JSON through Json.NET, holding credentials, identity, birth,
 * residence and contact data. The credentials default to empty strings and codiceNazionalita to
 * "100". Members marked JsonIgnore are client-side only and are never read from or written to
 * JSON.
 */
using Newtonsoft.Json;

namespace AlleLin.Models.Utenze
{
    public class Utenza
    {
        public string username { get; set; } = "";
        public string password { get; set; } = "";
        public string email { get; set; } = "";
        [JsonIgnore]
        public char letteraOrdinamentoContatti 
        {
            get; 
            set;
        }
        public string codiceFiscale { get; set; }
        public string codiceTS { get; set; }
        public string scadenzaTS { get; set; }
        public string nome { get; set; }
        public string cognome { get; set; }
        public string dataNascita { get; set; }
        public string sesso { get; set; }
        public string provinciaNascita { get; set; }
        public string luogoDiNascita { get; set; }
        public string istatLuogoDiNascita { get; set; }
        public string cittadinanza { get; set; }
        public string istatCittadinanza { get; set; }
        public string codiceNazionalita { get; set; } = "100";
        public string provinciaResidenza { get; set; }
        public string codIstatProvinciaResidenza { get; set; }
        public string comuneResidenza { get; set; }
        public string provinciaResidenzaSigla { get; set; }
        public string capResidenza { get; set; }
        public string codIstatComuneResidenza { get; set; }
        public string indirizzoResidenza { get; set; }
        public string statoCivile { get; set; }
        public string codStatoCivile { get; set; }
        public string numeroCellulare { get; set; }
        public string numeroFisso { get; set; }
        public string strutturaPreferita { get; set; }
        public string strutturaPreferitaDescrizione { get; set; }
        public bool terminiServizio { get; set; }
        /// <summary>
        /// Nullable, so a JSON null is accepted and stored as null, replacing the false default.
        /// </summary>
        public bool? medico { get; set; } = false;
        public bool? assistitoPresente { get; set; } = false;
        [JsonIgnore]
        public int contAppuntamentiUtente { get; set; }
        public string messaggioAssistitoPresente { get; set; }
        public bool contattoPrincipale { get; set; }
        public string IdAnagrafica { get; set; }
        public string TipoUtenza { get; set; }

        [JsonIgnore]
        public string cognomeNome
        { 
            get
            {
                return cognome + " " + nome;
            }
        }
    }
}
