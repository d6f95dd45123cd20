// Stand-in for the Twitter plug-in (TwitterCombo and TwitterManager's events), a sign-in and
// posting service that is not rebuilt: the login dialog signs the player in, and a post is kept,
// printed and answered as sent. A test may make the login or the post fail.
using System;
using System.Collections.Generic;

public static class TwitterCombo
{
    public static bool loginFails, postFails;
    public static readonly List<string> posts = new List<string>();
    private static bool loggedIn;

    /// <summary>A new session: nobody is logged in yet.</summary>
    public static void init(string consumerKey, string consumerSecret)
    {
        loggedIn = false;
    }

    public static bool isLoggedIn()
    {
        return loggedIn;
    }

    public static void showLoginDialog()
    {
        if (loginFails)
        {
            TwitterManager.loginFailedEvent?.Invoke("login cancelled");
            return;
        }
        loggedIn = true;
        TwitterManager.loginSucceededEvent?.Invoke("player");
    }

    public static void postStatusUpdate(string status)
    {
        if (postFails || !loggedIn)
        {
            TwitterManager.requestDidFailEvent?.Invoke("status not posted");
            return;
        }
        posts.Add(status);
        Console.WriteLine("Twitter: posted \"" + status + "\"");
        TwitterManager.requestDidFinishEvent?.Invoke(status);
    }
}

public static class TwitterManager
{
    public static Action<string> loginSucceededEvent;
    public static Action<string> loginFailedEvent;
    public static Action<object> requestDidFinishEvent;
    public static Action<string> requestDidFailEvent;
    public static Action<bool> tweetSheetCompletedEvent;
}
