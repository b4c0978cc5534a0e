/*
 * Extends Impegnativa with an observable list of PrestazioniCyriDex, each holding its own
 * observable list of RepartiCyriDex, which forms a three-level tree of data.
 */
namespace AlleLin.Models.Prenotazione.FennoDex
{
    public class ImpegnativaFennoDex : Impegnativa
    {


        public System.Collections.ObjectModel.ObservableCollection<PrestazioniCyriDex> prestazioni { get; set; }
    }
    public class PrestazioniCyriDex{

        public string idPrescrizione { get; set; }
        public string desPrestazione { get; set; }
        public string codCatalogo { get; set; }
        public string codNazionale { get; set; }
        public string idPrestazione { get; set; }
        public string codiceSsnPrestazione { get; set; }
        public string codiceBranca { get; set; }
        public string convenzione { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<RepartiCyriDex> reparti { get; set; }
        /// <summary>
        /// These four properties use the JsonIgnore attribute from System.Text.Json, so only that
        /// serializer skips them; Newtonsoft.Json, as used in PrenotazioneAlpi, goes by its own
        /// attribute.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public bool IsVisiblecolorDesPrestRed { get; set; }
        [System.Text.Json.Serialization.JsonIgnore]
        public bool IsVisibleMessaggioClick { get; set; }
        /// <summary>
        /// This starts true, while the two flags above start false.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public bool IsVisiblecolor { get; set; } = true;
        /// <summary>
        /// This is read from Vocabolario as each instance is created, so it holds whatever that
        /// property held at that moment.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public string messaggioClick { get; set; } = ClasseVocabolario.Vocabolario.MessaggioCambiaPrestazioneReparto;
    }
    public class RepartiCyriDex
    {

        public string idPrestazione { get; set; }
        public string codicePrestazione { get; set; }
        public string descrizionePrestazione { get; set; }
    }
}
