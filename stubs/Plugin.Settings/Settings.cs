// Replacement for Xam.Plugins.Settings (Plugin.Settings), which is not served here: the members
// the app and the fault-code library call. Each settings file is a small JSON document under the
// user's personal folder (HOME), so values persist between runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        int GetValueOrDefault(string key, int defaultValue, string fileName = null);
        bool GetValueOrDefault(string key, bool defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
        bool AddOrUpdateValue(string key, int value, string fileName = null);
        bool AddOrUpdateValue(string key, bool value, string fileName = null);
        void Remove(string key, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> implementation = new Lazy<ISettings>(() => new FileSettings());

        public static ISettings Current => implementation.Value;
    }

    /// <summary>
    /// Keeps the values of each settings file in memory and writes the whole file on every change.
    /// The folder is read from the personal folder at each call, so a host that points HOME
    /// elsewhere before the first use gets its own settings.
    /// </summary>
    class FileSettings : ISettings
    {
        readonly object sync = new object();
        readonly Dictionary<string, Dictionary<string, JsonElement>> files = new Dictionary<string, Dictionary<string, JsonElement>>();

        static string PathOf(string fileName)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".settings");
            return Path.Combine(folder, (fileName ?? "preferences") + ".json");
        }

        Dictionary<string, JsonElement> Load(string fileName)
        {
            var path = PathOf(fileName);
            if (!files.TryGetValue(path, out var values))
            {
                values = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                    : new Dictionary<string, JsonElement>();
                files[path] = values;
            }
            return values;
        }

        void Save(string fileName)
        {
            var path = PathOf(fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(files[path]));
        }

        T Get<T>(string key, T defaultValue, string fileName)
        {
            lock (sync)
            {
                return Load(fileName).TryGetValue(key, out var value) ? value.Deserialize<T>() : defaultValue;
            }
        }

        bool Set<T>(string key, T value, string fileName)
        {
            lock (sync)
            {
                Load(fileName)[key] = JsonSerializer.SerializeToElement(value);
                Save(fileName);
                return true;
            }
        }

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null) => Get(key, defaultValue, fileName);
        public int GetValueOrDefault(string key, int defaultValue, string fileName = null) => Get(key, defaultValue, fileName);
        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null) => Get(key, defaultValue, fileName);
        public bool AddOrUpdateValue(string key, string value, string fileName = null) => Set(key, value, fileName);
        public bool AddOrUpdateValue(string key, int value, string fileName = null) => Set(key, value, fileName);
        public bool AddOrUpdateValue(string key, bool value, string fileName = null) => Set(key, value, fileName);

        public void Remove(string key, string fileName = null)
        {
            lock (sync)
            {
                if (Load(fileName).Remove(key))
                {
                    Save(fileName);
                }
            }
        }
    }
}
