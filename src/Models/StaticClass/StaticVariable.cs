/*
 * Shared it-IT culture used by DownloadClass to parse dd/MM/yyyy appointment dates.
 */
using System.Globalization;

namespace AlleLin.Models.StaticClass
{
    public static class StaticVariable
    {
        public static CultureInfo cultureInfo { get; } = new CultureInfo("it-IT");
    }
}
