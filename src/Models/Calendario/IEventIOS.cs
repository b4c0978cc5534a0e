using System;
using System.Threading.Tasks;

namespace AlleLin.Models.Calendario
{
    /// <summary>
    /// iOS calendar service, implemented by the iOS head and called only when the app runs on iOS.
    /// </summary>
    public interface IEventIOS
    {
        Task Request();

        Task SaveAndView(DateTime inizio, DateTime fine, string titolo, string descrizione, string luogo);
    }
}
