// Stands in for Xamarin.Essentials.Connectivity: the phone is on the Internet when one of the
// machine's non-loopback network interfaces is up; ConnectivityChanged follows the machine's
// address changes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Internet }

    public enum ConnectionProfile { Unknown, Ethernet, WiFi }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> profiles) { NetworkAccess = access; ConnectionProfiles = profiles; }
        public NetworkAccess NetworkAccess { get; }
        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    public static class Connectivity
    {
        static NetworkAccess last;
        static bool watching;
        static EventHandler<ConnectivityChangedEventArgs> changed;

        static IEnumerable<NetworkInterface> Up => NetworkInterface.GetAllNetworkInterfaces()
            .Where(i => i.OperationalStatus == OperationalStatus.Up && i.NetworkInterfaceType != NetworkInterfaceType.Loopback);

        /// <summary>
        /// Any interface that is up and is not loopback counts as Internet here. This stub never
        /// reports Local or ConstrainedInternet, which Xamarin.Essentials' NetworkAccess also
        /// defines.
        /// </summary>
        public static NetworkAccess NetworkAccess => Up.Any() ? NetworkAccess.Internet : NetworkAccess.None;

        static IEnumerable<ConnectionProfile> Profiles => NetworkAccess == NetworkAccess.None ? new ConnectionProfile[0] : Up.Select(i =>
            i.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? ConnectionProfile.WiFi
            : i.NetworkInterfaceType == NetworkInterfaceType.Ethernet ? ConnectionProfile.Ethernet : ConnectionProfile.Unknown).ToList();

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add
            {
                if (!watching) { watching = true; last = NetworkAccess; NetworkChange.NetworkAddressChanged += (s, e) => Check(); }
                changed += value;
            }
            remove => changed -= value;
        }

        static void Check()
        {
            var now = NetworkAccess;
            if (now == last || !watching) return;
            last = now;
            Console.WriteLine("[phone] network: " + now);
            var args = new ConnectivityChangedEventArgs(now, Profiles);
            Device.BeginInvokeOnMainThread(() => changed?.Invoke(null, args));
        }
    }
}
