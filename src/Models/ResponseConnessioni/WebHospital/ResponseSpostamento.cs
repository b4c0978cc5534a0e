namespace AlleLin.Models.ResponseConnessioni.WebHospital
{
    /// <summary>
    /// Answer to the confirmation of a move: id of the new booking and the patient it belongs to.
    /// </summary>
    public class ResponseConfermaSpostamento
    {
        public string id { get; set; }
        public string cf { get; set; }
        public string cognome { get; set; }
    }

    /// <summary>
    /// Body that sets the state of the booking being moved.
    /// </summary>
    public class ResponseAnnullaPrenotazione
    {
        public string cf { get; set; }
        public string cognome { get; set; }
        public string stato { get; set; }
    }
}
