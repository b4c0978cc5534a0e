// Stands in for Xamarin.Forms.Platform.Android's platform services: the main-thread queue, timers,
// the animation ticker, named font sizes, screen metrics and the system styles of an Android phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Platform
{
    class PhoneServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        static readonly HashSet<Timer> timers = new HashSet<Timer>();

        public bool IsInvokeRequired => !Phone.IsMainThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always light here, while on Android this follows the phone's dark-mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => Phone.Post(action);
        public Ticker CreateTicker() => new PhoneTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();
        /// <summary>
        /// Only prints the link; Android hands it to another app to open.
        /// </summary>
        public void OpenUriAction(Uri uri) => Phone.Show("OPEN URL: " + uri);
        public void QuitApplication() { Phone.Show("(the app closed itself)"); Phone.Quit = true; }
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, 360), Math.Min(heightConstraint, 40)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
            NamedSize.Body => 16, NamedSize.Header => 96, NamedSize.Title => 24, NamedSize.Subtitle => 16,
            NamedSize.Caption => 12, _ => 14
        };

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Phone.Post(() =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else lock (timers) { timers.Remove(timer); timer.Dispose(); }
            }));
            lock (timers) timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }
    }

    // Frames for Xamarin.Forms animations (FadeTo, TranslateTo...), ~60 per second on the main thread.
    class PhoneTicker : Ticker
    {
        internal static volatile bool Running;
        Timer timer;
        int queued;

        protected override void EnableTimer()
        {
            Running = true;
            timer ??= new Timer(_ =>
            {
                if (Interlocked.Exchange(ref queued, 1) == 0)
                    Phone.Post(() => { queued = 0; if (Running) SendSignals(); });
            });
            // Frames come from a 16 ms timer, and a tick is dropped while the last one still waits
            // on the main thread; Android follows the display's own frame callbacks.
            timer.Change(0, 16);
        }

        protected override void DisableTimer()
        {
            Running = false;
            timer?.Change(Timeout.Infinite, Timeout.Infinite);
        }
    }

    /// <summary>
    /// A fixed portrait screen that never turns; Android reports the real display.
    /// </summary>
    class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 2340);
        public override Size ScaledScreenSize => new Size(360, 780);
        public override double ScalingFactor => 3;
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var d = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey, Device.Styles.CaptionStyleKey })
                d[key] = new Style(typeof(Label));
            return d;
        }
    }

    // Brings `await` continuations back to the main thread.
    class MainThreadContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => Phone.Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state)
        {
            if (Phone.IsMainThread) d(state);
            else Phone.InvokeAsync(() => d(state)).GetAwaiter().GetResult();
        }
        public override SynchronizationContext CreateCopy() => this;
    }

    // The app's private storage (Xamarin.Forms keeps its downloaded-image cache there): a folder
    // under the system's temporary files.
    class AppStore : IIsolatedStorageFile
    {
        static readonly string Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "AlleLin-store")).FullName;
        static string Full(string path) => Path.Combine(Root, path);

        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}
