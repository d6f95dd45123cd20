// Stand-in for the online-tournament SDK and its game server, which are not rebuilt: Launch hands
// the listener a new match (ids, paramsJSON with a seed and adsAllowed); a reported result is kept
// and printed and the listener hears the exit. The challenge count and the tournament info are sent
// to the scene's objects, as the SDK messages its host object. A test may take the server down.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class PropellerSDKListener
{
    public virtual void SdkCompletedWithExit() { }
    public virtual void SdkCompletedWithMatch(Dictionary<string, string> matchResult) { }
    public virtual void SdkFailed(string reason) { }
}

public static class PropellerSDK
{
    public enum NotificationType { all }

    public static int challengeCount = 1;
    public static bool tournamentOpen = true;
    public static bool serverDown;
    public static readonly List<Dictionary<string, object>> results = new List<Dictionary<string, object>>();
    private static readonly System.Random seeds = new System.Random();
    private static int matches;

    public static void EnableNotification(NotificationType notificationType)
    {
    }

    public static void Launch(PropellerSDKListener listener)
    {
        if (serverDown)
        {
            listener.SdkFailed("server unreachable");
            return;
        }
        matches++;
        listener.SdkCompletedWithMatch(new Dictionary<string, string> {
            { "tournamentID", "tournament-" + matches },
            { "matchID", "match-" + matches },
            { "paramsJSON", "{\"seed\": " + seeds.Next(1, 100000) + ", \"adsAllowed\": true}" }
        });
    }

    public static void LaunchWithMatchResult(Dictionary<string, object> matchResult, PropellerSDKListener listener)
    {
        results.Add(matchResult);
        Console.WriteLine("Tournament: score " + matchResult["score"] + " (" + matchResult["visualScore"] + ") reported for " + matchResult["matchID"]);
        listener.SdkCompletedWithExit();
    }

    public static void SyncChallengeCounts()
    {
        Engine.Broadcast("OnPropellerSDKChallengeCountUpdated", challengeCount.ToString());
    }

    public static void SyncTournamentInfo()
    {
        Dictionary<string, string> info = new Dictionary<string, string>();
        if (tournamentOpen)
        {
            info.Add("name", "Open tournament");
        }
        Engine.Broadcast("OnPropellerSDKTournamentInfo", info);
    }
}
