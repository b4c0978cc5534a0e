using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.StaticClass;
using Xamarin.Essentials;

namespace AlleLin.Services
{
    /// <summary>
    /// Posts a request whose answer is a PDF document in base64, then saves and opens it.
    /// </summary>
    public static class DownloadPdf
    {
        public static async Task<Response<bool>> ConnessionePostPdf(object data, string url)
        {
            Response<string> pdf = await new Rest<object, string>().ConnessionePost(data, url, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true)).ConfigureAwait(true);
            if (!string.IsNullOrWhiteSpace(pdf.errore))
            {
                return new Response<bool> { stato = pdf.stato, errore = pdf.errore };
            }

            await DownloadClass.downloadFile(pdf.data).ConfigureAwait(true);
            return new Response<bool> { stato = "200", errore = "", data = true };
        }
    }
}
