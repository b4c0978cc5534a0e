/*
 * A plain holder of seven settable strings that ties codPrestazione and desPrestazione to
 * codUnitaOp, importo, matricola, IDAgenda and medico.
 */
namespace AlleLin.Models.Alpi
{
    public class Prestazioni
    {
        public string codPrestazione { get; set; }
        public string desPrestazione { get; set; }
        public string codUnitaOp { get; set; }
        public string importo { get; set; }
        public string matricola { get; set; }
        public string IDAgenda { get; set; }
        public string medico { get; set; }
    }
}
