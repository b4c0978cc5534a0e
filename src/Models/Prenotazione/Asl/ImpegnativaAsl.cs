/*
 * ASL prescription: the shared header fields plus a list of ASL services.
 */
using System.Collections.Generic;

namespace AlleLin.Models.Prenotazione.Asl
{
    public class ImpegnativaAsl : Impegnativa
    {
        public List<PrestazioniAsl> prestazioni { get; set; }
    }

}
