/*
 * Lets shared code switch the status bar between light and dark styles.
 */
namespace AlleLin.Themes
{
    public interface IStatusBarStyleManager
    {
        void SetLightTheme();
        void SetDarkTheme();
    }
}
