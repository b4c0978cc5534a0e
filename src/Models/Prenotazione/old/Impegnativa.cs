/*
 * Older prescription holding the patient record and its own list of old-namespace services,
 * separate from the current Impegnativa base.
 */
using AlleLin.Models.Utenze;
using System.Collections.Generic;

namespace AlleLin.Models.Prenotazione.old
{
    public class Impegnativa
    {
        public DatiUtenza assistito { get; set; }
        public string classePriorita { get; set; }
        public string codiceEsenzione { get; set; }
        public string dataEmissioneRicetta { get; set; }
        public string nre { get; set; }
        public List<Prestazioni> prestazioni { get; set; }

    }
}
