namespace AlleLin.Services
{
    /// <summary>
    /// Status set on a Response when the device cannot reach the server.
    /// </summary>
    public static class StatoHandler
    {
        public const string ConnessioneServer = "503";
    }
}
