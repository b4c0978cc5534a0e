// Stands in for Syncfusion.Licensing (NuGet Syncfusion.Licensing): it can validate no key, so it
// refuses every key as an unlicensed app is treated: the phone says so once, and the controls go
// on working.
using System;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        private static bool detto;

        public static void RegisterLicense(string licenseKey)
        {
            if (detto)
                return;
            detto = true;
            Console.WriteLine("[phone] the Syncfusion licence key was not validated: the controls run unlicensed");
        }
    }
}
