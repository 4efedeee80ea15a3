/*
 * Forwards exceptions and named events to App Center, attaching optional context strings as
 * properties keyed by their position.
 */
namespace Solvavan.Core.Analytics
{
    using System;
    using System.Collections.Generic;
    using Microsoft.AppCenter.Crashes;

    public static class Analytics
    {
        public static void SendCrash(Exception exception, params string[] where)
        {
            // Any exception thrown while building or sending the report is swallowed, so reporting
            // never throws into the caller.
            try
            {
                // Stays null when no context strings are given, so the report then carries no
                // properties.
                Dictionary<string, string> dict = null;

                if (where != null && where.Length > 0)
                {
                    dict = new Dictionary<string, string>();
                    for (var i = 0; i < where.Length; i++)
                    {
                        // Keys are array indexes, so SendCrash(ex, "Login", "Retry") attaches
                        // {"0":"Login","1":"Retry"}.
                        dict[i.ToString()] = where[i];
                    }
                }

                Crashes.TrackError(exception, dict);
            }
            catch
            {

            }
        }

        public static void SendEvent(string eventName, params string[] where)
        {
            try
            {
                Dictionary<string, string> dict = null;

                if (where != null && where.Length > 0)
                {
                    dict = new Dictionary<string, string>();
                    for (var i = 0; i < where.Length; i++)
                    {
                        // Uses the same index keys as SendCrash: the first string goes under "0",
                        // the second under "1".
                        dict[i.ToString()] = where[i];
                    }
                }

                Microsoft.AppCenter.Analytics.Analytics.TrackEvent(eventName, dict);
            }
            catch
            {

            }
        }
    }
}
