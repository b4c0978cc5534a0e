/*
 * Plain data holders for outgoing JSON requests: each class has only settable string, bool or list
 * properties, with no logic or checks, so any property left unset stays null (false for the bool)
 * when the object is serialized.
 */
namespace AlleLin.Models
{
    /// <summary>
    /// Request bodies sent by Connessioni; property names are the names the backend reads.
    /// </summary>
    public class DatiRecupero
    {
        public string email { get; set; }
    }

    public class DatiAppuntamentoForCodiceFiscale
    {
        public string data { get; set; }
        public string codiceFiscale { get; set; }
        public string codiceImpegnativa { get; set; }
    }

    public class DatiCedolinoPridaNex
    {
        public bool contatto_principale { get; set; }
        public string codiceFiscale { get; set; }
        public string codiceImpegnativa { get; set; }
    }

    public class DatiPrimaDispForAppuntamenti
    {
        public string codiceFiscale { get; set; }
        public string identificativoAmbulatorio { get; set; }
        public string dataRicerca { get; set; }
        public string identificativoAmbulatorioNew { get; set; }
    }

    public class DatiSpostamento
    {
        public string codiceFiscale { get; set; }
        public string identificativoAmbulatorio { get; set; }
        public string identificativoAmbulatorioNew { get; set; }
        public string codRichiesta { get; set; }
    }

    public class ClassePayload
    {
        public string cf { get; set; }
        public string cognome { get; set; }
        public string nome { get; set; }
        /// <summary>
        /// codici is a list that nobody creates here, so a caller that never assigns it sends null
        /// rather than an empty list.
        /// </summary>
        public System.Collections.Generic.List<string> codici { get; set; }
        public string app_version { get; set; }
    }

    public class AnnullaPrenotazioneALPI
    {
        public string idPrenotazioneNoSogei { get; set; }
        /// <summary>
        /// Unlike every other property in these classes, CodiceFiscale and TipoUtenza start with a
        /// capital, so their JSON keys do too unless the serializer's naming changes them.
        /// </summary>
        public string CodiceFiscale { get; set; }
        public string TipoUtenza { get; set; }
    }
}
