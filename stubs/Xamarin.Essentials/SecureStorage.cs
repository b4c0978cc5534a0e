// Stands in for Xamarin.Essentials.SecureStorage: the values are kept for real in
// securestorage.json in the phone's data folder (StandInStorage), or in memory for tests.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        const string File = "securestorage.json";

        public static Task<string> GetAsync(string key) =>
            Task.FromResult(StandInStorage.Use(File, v => v.TryGetValue(key, out var s) ? s : null));

        public static Task SetAsync(string key, string value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            return Task.FromResult(StandInStorage.Use(File, v => v[key] = value, true));
        }

        public static bool Remove(string key) => StandInStorage.Use(File, v => v.Remove(key), true);

        public static void RemoveAll() => StandInStorage.Use(File, v => { v.Clear(); return 0; }, true);
    }
}
