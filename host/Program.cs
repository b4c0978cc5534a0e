// The app's head on this machine: stands where AlleLin.Android (MainActivity and its platform
// services) would stand. It sets up the phone stand-in, registers the services the app asks the
// platform for, starts the app and hands the console to the person.
using System;
using System.IO;
using System.Threading.Tasks;
using AlleLin.Services;
using AlleLin.Themes;
using Platform;
using Xamarin.Forms;

namespace AlleLin.Host
{
    public static class Head
    {
        public static void Register()
        {
            DependencyService.RegisterSingleton<IEnvironment>(new PhoneEnvironment());
            DependencyService.RegisterSingleton<IStatusBarStyleManager>(new StatusBar());
            DependencyService.RegisterSingleton<ISave>(new Downloads());
        }

        // Creates and starts the app on the main thread, as the Android activity does.
        public static App Start() => Phone.InvokeAsync(() =>
        {
            var app = new App();
            app.SendStart();
            return app;
        }).GetAwaiter().GetResult();

        static void Main()
        {
            Phone.Init();
            Register();
            Start();
            Phone.RunConsole();
        }
    }

    class PhoneEnvironment : IEnvironment
    {
        public Task<Theme> GetOperatingSystemTheme() => Task.FromResult(Theme.Light);
    }

    class StatusBar : IStatusBarStyleManager
    {
        public void SetLightTheme() { }
        public void SetDarkTheme() { }
    }

    // The phone saves into its Downloads folder and opens the file; here it is saved and its path shown.
    class Downloads : ISave
    {
        public async Task SaveAndView(string filename, string contentType, MemoryStream stream, PDFOpenContext context)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "AlleLin", "Downloads");
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, filename);
            await File.WriteAllBytesAsync(path, stream.ToArray());
            Console.WriteLine($"SAVED: {path} ({contentType}), the phone would open it now");
        }
    }
}
