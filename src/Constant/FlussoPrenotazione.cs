namespace AlleLin.Constant
{
    /// <summary>
    /// Values of ResponseStrutture.flussoPrenotazione, the booking backend of a facility.
    /// </summary>
    public static class FlussoPrenotazione
    {
        public const int PUGLIA_INTERNA = 3;
    }
}
