/*
 * Older service with an erogabile flag, proposed alternatives of the same type and a departments
 * list starting empty; Reparti here is the old-namespace class, which wins over the imported
 * WebHospital one.
 */
using AlleLin.Models.Prenotazione.WebHospital;
using System.Collections.Generic;

namespace AlleLin.Models.Prenotazione.old
{
    public class Prestazioni
    {
        public string desPrestazione { get; set; }
        public string codRegionale { get; set; }
        public string codNazionale { get; set; }
        public string codPrestazione { get; set; }
        public bool erogabile { get; set; }

        public List<Prestazioni> prestazioniProposte { get; set; }

        public List<Reparti> reparti { get; set; } = new List<Reparti>();
    }
}
