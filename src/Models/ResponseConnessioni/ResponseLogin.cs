/*
 * Login response carrying the session token, platform and patient tax code, together with the
 * flags and messages for the app's sections and prompts.
 */
namespace AlleLin.Models.ResponseConnessioni
{
    public class ResponseLogin
    {
        public string token { get; set; }
        public string piattaforma { get; set; }
        public string CF_Paziente { get; set; }
        public bool auth { get; set; }
        public bool? loginStrutturaBool { get; set; } = false;
        public bool prenotazionePending { get; set; }
        public string struttura_preferita { get; set; }
        public bool loginStruttura { get; set; }
        /// <summary>
        /// No initial value, so unlike the other nullable flags it is null when the JSON omits it.
        /// </summary>
        public bool? visualizzaTermini { get; set; }
        public string messaggioPrePagamento { get; set; }
        public string messaggioPrePrenotazione { get; set; }
        public string avvisoHome { get; set; }
        public string pre_annullamento { get; set; }
        public string piu_reparti { get; set; }

        /// <summary>
        /// These nullable flags start as false, so a flag missing from the JSON reads false; null
        /// appears only when the payload sends null explicitly.
        /// </summary>
        public bool? screening { get; set; } = false;

        public bool? maurizio { get; set; } = false;
        public bool? refertiIsEnable { get; set; } = false;
        public bool? contattiIsEnable { get; set; } = false;
        public bool? servizioIsEnable { get; set; } = false;
        public bool? pagamentiIsEnable { get; set; } = false;
        public bool? prenotazioneIsEnable { get; set; } = false;
        public bool? appuntamentiIsEnable { get; set; } = false;
        public bool? cambioOperatoreIsEnable { get; set; } = false;
        public bool? alpi { get; set; } = false;
    }
}
