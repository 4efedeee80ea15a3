// Stand-in for the Microsoft App Center SDK (Analytics and Crashes): nothing is sent anywhere;
// each call writes one line to the error output.
namespace Microsoft.AppCenter.Crashes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            var details = properties == null ? string.Empty : " " + string.Join(" ", properties.Select(p => $"{p.Key}={p.Value}"));
            Console.Error.WriteLine($"[AppCenter] error {exception?.GetType().Name}: {exception?.Message}{details}");
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            var details = properties == null ? string.Empty : " " + string.Join(" ", properties.Select(p => $"{p.Key}={p.Value}"));
            Console.Error.WriteLine($"[AppCenter] event {name}{details}");
        }
    }
}
