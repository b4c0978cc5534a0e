using AlleLin.ViewModels.Prenotazione.WebHospital.Alpi;

namespace AlleLin.Views.CustomMessage
{
    /// <summary>
    /// View models shared between pages; a page that finds none here gets its context from the
    /// page that opens it.
    /// </summary>
    public static class DataWrapper
    {
        public static ConfermaPrenotazioneALPIViewModel PrenotaAlpi { get; set; }
    }
}
