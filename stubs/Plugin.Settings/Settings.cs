// Stand-in for the Xam.Plugins.Settings package: the app's preferences. They are kept in the JSON
// file named by the environment variable SOLVAVAN_SETTINGS_FILE, so they outlive a restart, or in
// memory while it is unset.
namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        bool GetValueOrDefault(string key, bool defaultValue);

        string GetValueOrDefault(string key, string defaultValue);

        bool AddOrUpdateValue(string key, bool value);

        bool AddOrUpdateValue(string key, string value);

        void Remove(string key);
    }
}

namespace Plugin.Settings
{
    using System;
    using System.IO;
    using Newtonsoft.Json.Linq;
    using Plugin.Settings.Abstractions;

    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();
    }

    internal class SettingsImplementation : ISettings
    {
        private readonly object sync = new object();
        private readonly JObject memory = new JObject();

        public bool GetValueOrDefault(string key, bool defaultValue)
        {
            return this.Get(key, defaultValue);
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            return this.Get(key, defaultValue);
        }

        public bool AddOrUpdateValue(string key, bool value)
        {
            return this.Update(values => values[key] = value);
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            return this.Update(values => values[key] = value);
        }

        public void Remove(string key)
        {
            this.Update(values => values.Remove(key));
        }

        private T Get<T>(string key, T defaultValue)
        {
            lock (this.sync)
            {
                return this.Load(Path()).TryGetValue(key, out var token) ? token.ToObject<T>() : defaultValue;
            }
        }

        private bool Update(Action<JObject> change)
        {
            lock (this.sync)
            {
                // The variable is read on each access, so the file can be switched at run time.
                var path = Path();
                var values = this.Load(path);
                change(values);
                if (path != null)
                {
                    File.WriteAllText(path, values.ToString());
                }

                return true;
            }
        }

        private JObject Load(string path)
        {
            if (path == null)
            {
                return this.memory;
            }

            return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }

        private static string Path()
        {
            var path = Environment.GetEnvironmentVariable("SOLVAVAN_SETTINGS_FILE");
            return string.IsNullOrEmpty(path) ? null : path;
        }
    }
}
