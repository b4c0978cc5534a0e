/*
 * Booked older prescription adding booking date, disable flags for cancelling and moving, a move
 * message and a day count for each.
 */
namespace AlleLin.Models.Prenotazione.old
{
    public class ImpegnativaAppuntamento : Impegnativa
    {
        public string dataPrenotazione { get; set; }
        public bool deleteDisabled { get; set; }
        public string messaggioSpostamento { get; set; }
        public bool moveDisabled { get; set; }
        public int numerogiorniCancellazione { get; set; }
        public int numerogiorniSpostamento { get; set; }

    }
}
