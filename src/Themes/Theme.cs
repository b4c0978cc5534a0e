/*
 * Light or dark appearance mode, as returned by IEnvironment's operating-system theme query.
 */
namespace AlleLin.Themes
{
    public enum Theme
    {
        Light,
        Dark
    }
}
