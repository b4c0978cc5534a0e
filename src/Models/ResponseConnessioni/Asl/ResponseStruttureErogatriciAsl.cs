/*
 * ASL providing facility, as a structure code and its description.
 */
namespace AlleLin.Models.ResponseConnessioni.Asl
{
    public class ResponseStruttureErogatriciAsl
    {
        public string codiceStruttura { get; set; }
        public string descrizioneStruttura { get; set; }
    }
}
