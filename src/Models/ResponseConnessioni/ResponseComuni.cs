/*
 * Plain data holder with four string properties: nome, codice, cap and provinciaSigla.
 */
namespace AlleLin.Models.ResponseConnessioni
{
    public class ResponseComuni
    {
        public string nome { get; set; }
        public string codice { get; set; }
        public string cap { get; set; }
        public string provinciaSigla { get; set; }
    }
}
