namespace AlleLin.Costanti
{
    /// <summary>
    /// Status codes and alert tag shared by the password services.
    /// </summary>
    public static class Costanti
    {
        public const string statusCodeError = "500";
        public const string NotInternetStatus = "503";
        public const string ChiaveVocabolarioErrore = "errorRecuperaPassword";
    }
}
