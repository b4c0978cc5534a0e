namespace AlleLin.Services
{
    /// <summary>
    /// SecureStorage keys of the services that take a prescription in charge; their values are
    /// the service addresses stored from the route dictionaries.
    /// </summary>
    public static class Preferenze
    {
        public const string ACTION_PRESA_IN_CARICO = "presaInCarico";
        public const string ACTION_PRESA_IN_CARICO_PRIDANEX = "presaInCaricoPridaNex";
    }
}
