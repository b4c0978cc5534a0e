// Stands in for Syncfusion.Licensing (NuGet Syncfusion.Licensing): the licence call is accepted;
// it validates nothing and unlocks nothing.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey) { }
    }
}
