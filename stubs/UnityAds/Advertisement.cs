// Stand-in for the Unity Ads SDK (rewarded videos), an ad service that is not rebuilt: it shows
// nothing and reports each video watched to its end. A test may make the video not ready.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool videoReady = true;
        private static bool initialized;

        public static bool isSupported
        {
            get { return true; }
        }

        public static void Initialize(string appId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady(string zoneId)
        {
            return initialized && videoReady;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            Console.WriteLine("Unity Ads: video shown in " + zoneId);
            options.resultCallback(ShowResult.Finished);
        }
    }
}
