/*
 * Turns a text POST whose answer data holds a PDF into a saved file: ConnessionePostPdf reads the
 * facility from SecureStorage, starts the request and hands the pending task to Salva, which
 * awaits it and either copies the error back or passes the data to DownloadClass.downloadFile.
 */
using System.Threading.Tasks;
using AlleLin.Models;
using AlleLin.Models.StaticClass;
using Xamarin.Essentials;

namespace AlleLin.Services
{
    /// <summary>
    /// Sends a request whose answer is a PDF document in base64, then saves and opens it.
    /// </summary>
    public static class DownloadPdf
    {
        public static async Task<Response<bool>> ConnessionePostPdf(object data, string url)
        {
            return await Salva(new Rest<object, string>().ConnessionePost(data, url, await SecureStorage.GetAsync("strutturaPreferita").ConfigureAwait(true))).ConfigureAwait(true);
        }

        public static async Task<Response<bool>> Salva(Task<Response<string>> richiesta)
        {
            Response<string> pdf = await richiesta.ConfigureAwait(true);
            // Any non-blank errore counts as failure; data then stays false and nothing is saved.
            if (!string.IsNullOrWhiteSpace(pdf.errore))
            {
                return new Response<bool> { stato = pdf.stato, errore = pdf.errore };
            }

            await DownloadClass.downloadFile(pdf.data).ConfigureAwait(true);
            return new Response<bool> { stato = "200", errore = "", data = true };
        }
    }
}
