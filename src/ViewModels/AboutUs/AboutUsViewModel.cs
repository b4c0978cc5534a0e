/*
 * Collects facts about the running app and device once, in the constructor, and exposes them as
 * string properties for data binding. Values come from Xamarin.Essentials VersionTracking,
 * DeviceInfo and AppInfo, and each property setter stores its value and raises a change
 * notification under its own name.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Essentials;

namespace AlleLin.ViewModels.AboutUs
{
    /// <summary>
    /// Keeps every member from being stripped by the linker, which matters for properties that are
    /// only reached by name through bindings.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class AboutUsViewModel : BaseViewModel
    {
        private string productDescription;
        private string productVersion, appName, _versioneApp;
        private string deviceVersion, sistemaOperativo, dispositivo, nomeDispositivo, produttore;
        public AboutUsViewModel()
        {
            // The description starts empty and is filled only if something later assigns
            // ProductDescription.
            productDescription = "";
            productVersion = VersionTracking.CurrentVersion;

            // These fields are assigned directly and skip the change notification; inside the
            // constructor no listener can be attached yet, so the first read still sees these
            // values.
            nomeDispositivo = Xamarin.Essentials.DeviceInfo.Name;
            produttore = Xamarin.Essentials.DeviceInfo.Manufacturer;
            sistemaOperativo = Xamarin.Essentials.DeviceInfo.VersionString;
            // Platform is a struct, so ToString turns it into the platform's name as text.
            dispositivo = Xamarin.Essentials.DeviceInfo.Platform.ToString();
            deviceVersion = Xamarin.Essentials.DeviceInfo.Model;

            // These two go through their setters, so they also raise notifications, with the same
            // visible result as a direct field assignment here.
            AppName = AppInfo.Name;
            VersioneApp = AppInfo.VersionString;

        }

        public string VersioneApp
        {
            get { return _versioneApp; }
            set { _versioneApp = value; NotifyPropertyChanged(nameof(VersioneApp)); }
        }

        public string AppName
        {
            get { return appName; }
            set { appName = value; NotifyPropertyChanged(nameof(AppName)); }
        }

        public string ProductDescription
        {
            get { return productDescription; }
            set { productDescription = value; NotifyPropertyChanged(nameof(ProductDescription)); }
        }

        public string ProductVersion
        {
            get { return productVersion; }
            set { productVersion = value; NotifyPropertyChanged(nameof(ProductVersion)); }
        }

        public string DeviceVersion
        {
            get { return deviceVersion; }
            set { deviceVersion = value; NotifyPropertyChanged(nameof(DeviceVersion)); }
        }

        public string SistemaOperativo
        {
            get { return sistemaOperativo; }
            set { sistemaOperativo = value; NotifyPropertyChanged(nameof(SistemaOperativo)); }
        }

        public string Dispositivo
        {
            get { return dispositivo; }
            set { dispositivo = value; NotifyPropertyChanged(nameof(Dispositivo)); }
        }

        public string NomeDispositivo
        {
            get { return nomeDispositivo; }
            set { nomeDispositivo = value; NotifyPropertyChanged(nameof(NomeDispositivo)); }
        }

        public string Produttore
        {
            get { return produttore; }
            set { produttore = value; NotifyPropertyChanged(nameof(Produttore)); }
        }
    }
}
