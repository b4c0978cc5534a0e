/*
 * Holds one field name and its value as a plain pair of strings.
 */
namespace AlleLin.Models.Utenze
{
    public class DettagliUtente
    {
        public string campo { get; set; }
        public string valore { get; set; }
    }
}
