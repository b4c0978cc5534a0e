/*
 * Extends the user record with form validation state: for each input field a flag that defaults to
 * false and a message, plus a registration success message and three step flags that start true.
 * ConfrontoCodiceFiscale tells whether two records share the same tax code. None of these members
 * carries JsonIgnore, so Json.NET includes them when it serializes a DatiUtenza.
 */
using Newtonsoft.Json;

namespace AlleLin.Models.Utenze
{
    public class DatiUtenza : Utenza
    {
        /// <summary>
        /// Each flag pairs with the message after it, and the messages stay null until assigned.
        /// </summary>
        public bool errorUsername { get; set; } = false;
        public string errorUsernameMessage { get; set; }
        public bool errorPassword { get; set; } = false;
        public string errorPasswordMessage { get; set; }
        public bool errorEmail { get; set; } = false;
        public string errorEmailMessage { get; set; }
        public bool errorCodiceFiscale { get; set; } = false;
        public string errorCodiceFiscaleMessage { get; set; }
        public bool errorCodiceTS { get; set; } = false;
        public string errorCodiceTSMessage { get; set; }
        public bool errorScadenzaTS { get; set; } = false;
        public string errorScadenzaTSMessage { get; set; }
        public bool errorNome { get; set; } = false;
        public string errorNomeMessage { get; set; }
        public bool errorCognome { get; set; } = false;
        public string errorCognomeMessage { get; set; }
        public bool errorDataNascita { get; set; } = false;
        public string errorDataNascitaMessage { get; set; }
        public bool errorSesso { get; set; } = false;
        public string errorSessoMessage { get; set; }
        public bool errorProvinciaNascita { get; set; } = false;
        public string errorProvinciaNascitaMessage { get; set; }
        public bool errorLuogoDiNascita { get; set; } = false;
        public string errorLuogoDiNascitaMessage { get; set; }
        public bool errorNazioneCittadinanza { get; set; } = false;
        public string errorNazioneCittadinanzaMessage { get; set; }
        public bool errorProvinciaResidenza { get; set; } = false;
        public string errorProvinciaResidenzaMessage { get; set; }
        public bool errorComuneResidenza { get; set; } = false;
        public string errorComuneResidenzaMessage { get; set; }
        public bool errorIndirizzoResidenza { get; set; } = false;
        public string errorIndirizzoResidenzaMessage { get; set; }
        public bool errorStatoCivile { get; set; } = false;
        public string errorStatoCivileMessage { get; set; }
        public bool errorNumeroCellulare { get; set; } = false;
        public string errorNumeroCellulareMessage { get; set; }
        public bool errorNumeroFisso { get; set; } = false;
        public string errorNumeroFissoMessage { get; set; }
        public bool errorStrutturaPreferita { get; set; } = false;
        public string errorStrutturaPreferitaMessage { get; set; }
        public bool errorTerminiServizio { get; set; } = false;
        public string errorTerminiServizioMessage { get; set; }
        public string  messaggioSuccessoRegistrazione { get; set; }
        public bool controlloStep1 { get; set; } = true;
        public bool controlloStep2 { get; set; } = true;
        public bool controlloStep3 { get; set; } = true;

        /// <summary>
        /// Returns false for a null argument. Otherwise it compares codiceFiscale with ordinal,
        /// case-sensitive string equality, so "AB" and "ab" differ, while two null codes count as
        /// equal and return true.
        /// </summary>
        public bool ConfrontoCodiceFiscale(DatiUtenza obj1)
        {
            if ((obj1 != null) && (this != null))
            {
                if (codiceFiscale == obj1.codiceFiscale)
                {
                    return true;
                }

                return false;
            }

            return false;
        }
    }
}
