/*
 * Hold deserialized server replies: a generic envelope of status, error text and payload, plus an
 * OAuth2 token response.
 */
namespace AlleLin.Models
{
    public class Response<T>
    {
        public string stato { get; set; }
        public string errore { get; set; }
        public T data { get; set; }
    }

    public class ResponseWsO2
    {
        public string access_token { get; set; }
        public string scope { get; set; }
        public string token_type { get; set; }
        public int expires_in { get; set; }
    }

}
