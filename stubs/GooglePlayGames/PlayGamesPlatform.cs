// Stand-in for the Google Play Games plug-in's platform, a sign-in service that is not rebuilt:
// Activate makes it Social.Active, Authenticate signs the player in, and the achievements and best
// scores reported while signed in are kept and printed by the leaderboard and achievement screens.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        private bool signedIn;

        public static PlayGamesPlatform Activate()
        {
            PlayGamesPlatform platform = new PlayGamesPlatform();
            Social.Active = platform;
            return platform;
        }

        public ILocalUser localUser
        {
            get { return this; }
        }

        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            callback(true);
        }

        public void SignOut()
        {
            signedIn = false;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (signedIn)
            {
                achievements[achievementID] = progress;
            }
            callback(signedIn);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn && (!scores.ContainsKey(board) || scores[board] < score))
            {
                scores[board] = score;
            }
            callback(signedIn);
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("Achievements: " + string.Join(", ", achievements.Keys));
        }

        public void ShowLeaderboardUI()
        {
            foreach (KeyValuePair<string, long> score in scores)
            {
                Console.WriteLine("Leaderboard " + score.Key + ": " + score.Value);
            }
            Console.WriteLine("Leaderboard shown");
        }
    }
}
