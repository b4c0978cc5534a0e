namespace AlleLin.Models
{
    /// <summary>
    /// Request of the fingerprint login.
    /// </summary>
    public class Fingerprint
    {
    }
}
