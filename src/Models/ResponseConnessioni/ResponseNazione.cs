/*
 * Plain data holder pairing a descrizione string with an istat string.
 */
namespace AlleLin.Models.ResponseConnessioni
{
    public class ResponseNazione
    {
        public string descrizione { get; set; }
        public string istat { get; set; }
    }
}
