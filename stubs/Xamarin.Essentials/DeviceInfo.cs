// Stands in for Xamarin.Essentials.DeviceInfo, DevicePlatform and AppInfo: the console phone
// reports itself as an Android phone named after this machine; the app's name and version come
// from the running Xamarin.Forms Application's assembly.
using System;
using System.Reflection;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public readonly struct DevicePlatform
    {
        readonly string name;
        DevicePlatform(string name) { this.name = name; }
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public override string ToString() => name ?? "";
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static string Name => Environment.MachineName;
        public static string Manufacturer => "AlleLin";
        public static string Model => "Console phone";
        public static Version Version => Environment.OSVersion.Version;
        public static string VersionString => Version.ToString();
    }

    public static class AppInfo
    {
        static AssemblyName App => (Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly()).GetName();
        public static string Name => App.Name;
        public static Version Version => App.Version;
        public static string VersionString => Version.ToString(3);
    }
}
