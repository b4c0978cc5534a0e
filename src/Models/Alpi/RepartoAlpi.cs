/*
 * Four settable strings: a code and a description each for the reparto and for the unit.
 */
namespace AlleLin.Models.Alpi
{
    public class RepartoAlpi
    {
        public string codUnitaOp { get; set; }
        public string desReparto { get; set; }
        public string desUnitaOp { get; set; }
        public string codReparto { get; set; }
    }
}
