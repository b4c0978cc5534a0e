/*
 * A plain data holder with six settable strings and no logic: cognome, nome, two unit fields,
 * matricola and IDRisorsaEsterna.
 */
namespace AlleLin.Models.Alpi
{
    public class Medici
    {
        public string cognome { get; set; }
        public string nome { get; set; }
        public string codUnitaOperativa { get; set; }
        public string unitaOperativa { get; set; }
        public string matricola { get; set; }
        public string IDRisorsaEsterna { get; set; }

    }
}
