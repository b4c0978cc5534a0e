// Stands in for the Android phone that runs the app: Forms.Init, the main (UI) thread with its
// message loop, the page lifecycle the renderers drive, and a console through which a person (or a
// test) looks at the screen and touches it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Platform
{
    public static class Phone
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static Thread main;
        static int busy;
        static long lastWork;
        static readonly object consoleLock = new object();

        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool IsMainThread => Thread.CurrentThread == main;
        internal static volatile bool Quit;

        public static void Init()
        {
            if (main != null) return;
            main = new Thread(Loop) { IsBackground = true, Name = "main" };
            main.Start();
            Device.PlatformServices = new PhoneServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            // Load Xamarin.Forms.Xaml before DependencyService scans the assemblies, so its
            // resource loader (style dictionaries without code-behind) is registered.
            _ = typeof(Xamarin.Forms.Xaml.Extensions).Assembly;
            Alert.Subscribe();
        }

        internal static void Post(Action action)
        {
            Interlocked.Increment(ref busy);
            queue.Add(action);
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try { action(); Platform.Screen.SyncPages(); }
                catch (Exception e) { lock (Errors) Errors.Add(e); Show("ERROR on the main thread: " + e); }
                Interlocked.Exchange(ref lastWork, Environment.TickCount64);
                Interlocked.Decrement(ref busy);
            }
        }

        public static Task InvokeAsync(Func<Task> func)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(async () =>
            {
                try { await func(); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }

        public static Task InvokeAsync(Action action) => InvokeAsync(() => { action(); return Task.CompletedTask; });

        public static Task<T> InvokeAsync<T>(Func<T> func)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() => { try { done.SetResult(func()); } catch (Exception e) { done.SetException(e); } });
            return done.Task;
        }

        static T OnMain<T>(Func<T> func) => IsMainThread ? func() : InvokeAsync(func).GetAwaiter().GetResult();

        // ---- what tests use ----
        public static string Screen => OnMain(Platform.Screen.Render);
        public static Alert PendingAlert => Alert.Pending;
        public static Page CurrentPage => OnMain(Platform.Screen.CurrentPage);

        // Runs a console command on the main thread, waits for the UI to settle, returns the screen.
        // Throws InvalidOperationException when the command names nothing on the screen.
        public static string Do(string command)
        {
            if (IsMainThread) throw new InvalidOperationException("Phone.Do waits for the main thread: call it from another thread");
            InvokeAsync(() => Platform.Screen.Run(command)).GetAwaiter().GetResult();
            WaitIdle();
            return Screen;
        }

        public static void Answer(string choice) => Do("answer " + choice);

        // Idle: nothing queued on the main thread for 100 ms and no animation running.
        public static bool WaitIdle(TimeSpan? timeout = null)
        {
            var end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(10));
            for (;;)
            {
                if (Volatile.Read(ref busy) == 0 && !PhoneTicker.Running &&
                    Environment.TickCount64 - Interlocked.Read(ref lastWork) >= 100) return true;
                if (DateTime.UtcNow >= end) return false;
                Thread.Sleep(20);
            }
        }

        // Polls the condition on the main thread until it holds.
        public static bool WaitFor(Func<bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            do
            {
                var check = InvokeAsync(condition);
                var left = end - DateTime.UtcNow;
                try { if (check.Wait(left < TimeSpan.Zero ? TimeSpan.Zero : left) && check.Result) return true; }
                catch (AggregateException) { }   // not yet: the condition can't be evaluated
                Thread.Sleep(50);
            } while (DateTime.UtcNow < end);
            return false;
        }

        public static bool WaitForText(string text, TimeSpan? timeout = null) =>
            WaitFor(() => Platform.Screen.Render().Contains(text, StringComparison.OrdinalIgnoreCase), timeout ?? TimeSpan.FromSeconds(10));

        // ---- the console ----
        internal static void Show(string text)
        {
            lock (consoleLock) Console.Out.WriteLine(text);
        }

        // Reads commands from standard input until `quit` or end of input; prints the screen after
        // each, and again whenever it changes on its own (once it has been steady for a moment).
        public static void RunConsole()
        {
            string printed = null, seen = null;
            int prints = 0;
            void Print(string s, bool always)
            {
                lock (consoleLock)
                {
                    if (!always && s == printed) return;
                    printed = s;
                    prints++;
                    Console.Out.WriteLine(new string('-', 60) + Environment.NewLine + s);
                    Console.Out.Flush();
                }
            }
            var watcher = new Thread(() =>
            {
                while (!Quit)
                {
                    Thread.Sleep(300);
                    if (!WaitIdle(TimeSpan.Zero)) continue;
                    var s = Screen;
                    if (s == seen) Print(s, false);
                    seen = s;
                }
            }) { IsBackground = true };
            WaitIdle();
            Print(Screen, true);
            watcher.Start();
            string line;
            while (!Quit && (line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit") break;
                if (line.Length == 0) continue;
                lock (consoleLock) Console.Out.WriteLine("> " + line);
                try
                {
                    if (line.StartsWith("wait "))
                    {
                        if (!WaitForText(line.Substring(5).Trim(), TimeSpan.FromSeconds(30))) Show("(still not on screen: " + line.Substring(5).Trim() + ")");
                        Print(Screen, false);
                    }
                    else
                    {
                        int before = prints;
                        var s = Do(line);
                        Print(s, prints == before);
                    }
                }
                catch (Exception e) { Show("! " + e.Message); }
            }
            Quit = true;
        }
    }
}
