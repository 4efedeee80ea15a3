using System;
using System.IO;
using System.Text.RegularExpressions;
using PhoneHost;

namespace Solvavan.Tests
{
    /// <summary>
    /// The app on the phone stand-in, as a user runs it: pointed at the backend stand-in started
    /// in-process and keeping its settings in a temp file, so that a new start goes on from them.
    /// </summary>
    public class PhoneFixture : IDisposable
    {
        public ApiServerFixture Server { get; } = new ApiServerFixture();
        public string SettingsFile { get; } = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json");
        public Phone Phone { get; private set; }
        public string Screen { get; private set; }

        /// <summary>Starts the app anew, as after a restart of the phone; fresh forgets all settings.</summary>
        public string Start(bool fresh = false, string server = null)
        {
            Phone?.Dispose();
            if (fresh)
            {
                File.Delete(SettingsFile);
            }
            Environment.SetEnvironmentVariable("SOLVAVAN_API_URI", server ?? Server.Address);
            Environment.SetEnvironmentVariable("SOLVAVAN_SETTINGS_FILE", SettingsFile);
            Phone = new Phone();
            return Screen = Phone.Start();
        }

        public string Do(string command) => Screen = Phone.Do(command);

        public string WaitFor(string text, int seconds = 10) => Screen = Phone.WaitFor(text, TimeSpan.FromSeconds(seconds));

        /// <summary>Taps the element that shows the text on the last screen, on its line or below it.</summary>
        public string Tap(string text) => Do("tap " + Number(text));

        public string Type(string text, string input) => Do($"type {Number(text)} {input}");

        /// <summary>
        /// The number of the element whose line, or a line indented under it, holds the text.
        /// </summary>
        public int Number(string text)
        {
            int number = 0, indent = -1;
            foreach (var line in Screen.Split('\n'))
            {
                var depth = line.Length - line.TrimStart().Length;
                var numbered = Regex.Match(line, @"^\s*\[(\d+)\] ");
                if (numbered.Success)
                {
                    (number, indent) = (int.Parse(numbered.Groups[1].Value), depth);
                }
                else if (depth <= indent)
                {
                    indent = -1;
                }
                if (line.Contains(text) && indent >= 0)
                {
                    return number;
                }
            }
            throw new InvalidOperationException($"Nothing to tap shows \"{text}\":\n{Screen}");
        }

        public void Dispose()
        {
            Phone?.Dispose();
            Server.Dispose();
            File.Delete(SettingsFile);
            Environment.SetEnvironmentVariable("SOLVAVAN_SETTINGS_FILE", null);
            Environment.SetEnvironmentVariable("SOLVAVAN_API_URI", null);
        }
    }
}
