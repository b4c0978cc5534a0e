/*
 * Plain data holder pairing a provincia string with a codIstat string.
 */
namespace AlleLin.Models.ResponseConnessioni
{
    public class ResponseProvincie
    {
        public string provincia { get; set; }
        public string codIstat { get; set; }
    }
}
