/*
 * Asynchronously reports whether the operating system uses a light or dark theme.
 */
using System.Threading.Tasks;

namespace AlleLin.Themes
{
    public interface IEnvironment
    {
        Task<Theme> GetOperatingSystemTheme();
    }
}
