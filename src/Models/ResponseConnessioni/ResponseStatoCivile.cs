/*
 * Plain data holder with string id and descrizione properties and no logic.
 */
namespace AlleLin.Models.ResponseConnessioni
{
    public class ResponseStatoCivile
    {
        public string id { get; set; }
        public string descrizione { get; set; }
    }
}
