/*
 * Saves an in-memory file by name and content type, then opens it in-app or through an app
 * chooser.
 */
using System.IO;
using System.Threading.Tasks;

namespace AlleLin.Services
{
    public enum PDFOpenContext
    {
        InApp,
        ChooseApp
    }

    public interface ISave
    {
        Task SaveAndView(string filename, string contentType, MemoryStream stream,
            PDFOpenContext context);
    }
}
