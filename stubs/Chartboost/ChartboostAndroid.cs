// Stand-in for the Chartboost Android plug-in, an ad service that is not rebuilt: an interstitial
// is cached on request, shows nothing and reports that it was closed.
using System;
using System.Collections.Generic;

public static class ChartboostAndroid
{
    private static readonly HashSet<string> cached = new HashSet<string>();

    public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)
    {
        cached.Clear();
    }

    public static void cacheInterstitial(string location) { cached.Add(location); }
    public static bool hasCachedInterstitial(string location) { return cached.Contains(location); }

    public static void showInterstitial(string location)
    {
        if (cached.Remove(location))
        {
            Console.WriteLine("Chartboost: interstitial shown at " + location);
            ChartboostAndroidManager.didFinishInterstitialEvent?.Invoke(location, "closed");
        }
    }
}

public static class ChartboostAndroidManager
{
    public static Action<string, string> didFinishInterstitialEvent;
}
