// Stands in for the OneSignal push SDK (Com.OneSignal, Com.OneSignal.Abstractions): the console
// phone receives no pushes; it prints what the phone would do at start-up and hands the app a
// push player id (new for each run of the app) and push token through IdsAvailable.
using System;
using System.Collections.Generic;
using System.Linq;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal.Abstractions
{
    public enum LOG_LEVEL { NONE, VERBOSE }

    public enum OSInFocusDisplayOption { InAppAlert }
}

namespace Com.OneSignal
{
    public class OneSignal
    {
        public static OneSignal Current { get; } = new OneSignal();

        readonly string playerId = Guid.NewGuid().ToString();
        readonly string pushToken = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");

        public void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel) => Console.WriteLine($"[phone] push: log level {logLevel}, on-screen log level {visualLevel}");

        public Builder StartInit(string appId) => new Builder { AppId = appId };

        public void RegisterForPushNotifications() =>
            Console.WriteLine("[phone] push: registered for push notifications (an Android phone asks nothing); player id " + playerId);

        public void IdsAvailable(Action<string, string> callback)
        {
            Console.WriteLine($"[phone] push: player id {playerId}, push token {pushToken}");
            callback(playerId, pushToken);
        }

        public class Builder
        {
            internal string AppId;
            Dictionary<string, bool> settings = new Dictionary<string, bool>();
            OSInFocusDisplayOption display;

            public Builder Settings(Dictionary<string, bool> settings) { this.settings = settings; return this; }

            public Builder InFocusDisplaying(OSInFocusDisplayOption display) { this.display = display; return this; }

            public void EndInit() => Console.WriteLine($"[phone] push: OneSignal started for app {AppId}; settings: "
                + string.Join(", ", settings.Select(s => s.Key + "=" + s.Value))
                + (settings.TryGetValue("kOSSettingsKeyAutoPrompt", out var prompt) && !prompt ? " (the notification permission prompt is off)" : "")
                + $"; a push arriving while the app is open shows as {display}");
        }
    }
}
