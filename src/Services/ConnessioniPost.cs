using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.Utenze;

namespace AlleLin.Services
{
    public static partial class Connessioni
    {
        /// <summary>
        /// POST of body to url for the facility strutturaPreferita; the answer's data is text.
        /// </summary>
        public static Task<Response<string>> ConnessionePost(object body, string url, string strutturaPreferita = "")
        {
            return new Rest<object, string>().ConnessionePost(body, url, strutturaPreferita);
        }

        /// <summary>
        /// POST of body to url; J names the request, T the data of the answer.
        /// </summary>
        public static Task<Response<T>> ConnessionePost<J, T>(object body, string url, string strutturaPreferita = "")
        {
            return new Rest<object, T>().ConnessionePost(body, url, strutturaPreferita);
        }

        /// <summary>
        /// Body that takes a PridaNex prescription in charge: the patient and the two codes.
        /// </summary>
        private static object postImpegnativaPridaNex(string primoCodice, string secondoCodice, DatiUtenza assistito)
        {
            return new { datiAssistito = assistito, primoCodice, secondoCodice };
        }
    }
}
