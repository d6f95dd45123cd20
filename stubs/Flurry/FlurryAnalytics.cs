// Stand-in for the Flurry analytics plug-in (Prime31.FlurryAnalytics), an analytics service that
// is not rebuilt: it keeps the events logged in this session.
using System.Collections.Generic;

namespace Prime31
{
    public static class FlurryAnalytics
    {
        public static readonly List<string> loggedEvents = new List<string>();

        public static void startSession(string apiKey, bool enableCrashReporting)
        {
            loggedEvents.Clear();
        }

        public static void logEvent(string eventName)
        {
            loggedEvents.Add(eventName);
        }
    }
}
