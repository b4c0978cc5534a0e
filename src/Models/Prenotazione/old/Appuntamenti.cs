/*
 * Older appointment extending AppuntamentiWebHospital with an integer service code, sub, a note
 * flag and a list of old-namespace Reparti.
 */
using AlleLin.Models.Utenze;
using System.Collections.Generic;

namespace AlleLin.Models.Prenotazione.old
{
    public class Appuntamenti  : AppuntamentiWebHospital
    {
        public int codPrestazione { get; set; }
        public string desprest { get; set; }
        public int sub { get; set; }
        public bool IsVisibleNote { get; set; }

        public List<Reparti> reparti { get; set; }
    }
}
