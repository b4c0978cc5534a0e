// Stand-in helper with no Xamarin.Essentials counterpart: the phone's data folder, where
// SecureStorage, VersionTracking and permission answers are kept (one JSON file each), or memory
// for tests (StandInStorage.UseMemory()).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class StandInStorage
    {
        static readonly Dictionary<string, Dictionary<string, string>> files = new Dictionary<string, Dictionary<string, string>>();
        static bool memory;
        static readonly string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "AlleLin");

        // The data folder; in memory mode a per-process temporary folder (FileSystem.CacheDirectory lives under it).
        public static string Folder => Directory.CreateDirectory(memory ? Path.Combine(Path.GetTempPath(), "AlleLin-" + Environment.ProcessId) : folder).FullName;

        // Tests: a freshly installed phone whose stored values live only in memory (each call starts empty).
        public static void UseMemory() { lock (files) { memory = true; files.Clear(); } }

        internal static T Use<T>(string file, Func<Dictionary<string, string>, T> work, bool save = false)
        {
            lock (files)
            {
                var path = Path.Combine(Folder, file);
                if (!files.TryGetValue(file, out var values))
                    files[file] = values = !memory && File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                var result = work(values);
                if (save && !memory) File.WriteAllText(path, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
                return result;
            }
        }
    }
}
