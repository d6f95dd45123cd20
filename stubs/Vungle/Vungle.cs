// Stand-in for the Vungle plug-in (rewarded videos), an ad service that is not rebuilt: a video
// shows nothing and reports how much of it was watched, all of it unless a test sets watchedShare.
// A test may also make no video available.
using System;

public static class Vungle
{
    public static Action<double, double> onAdViewedEvent;
    public static bool adAvailable = true;
    public static double watchedShare = 1.0;
    private static bool initialized;
    private const double videoSeconds = 30.0;

    public static void init(string androidAppId, string iosAppId)
    {
        initialized = true;
    }

    public static bool isAdvertAvailable()
    {
        return initialized && adAvailable;
    }

    public static void playAd(bool incentivized, string user)
    {
        Console.WriteLine("Vungle: video shown");
        onAdViewedEvent?.Invoke(videoSeconds * watchedShare, videoSeconds);
    }
}
