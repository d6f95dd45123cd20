/*
 * Drives the menu scene through scripted steps passed to Do, such as clicks, key presses, frame
 * counts, crashes and tilts, then checks the main script's state and UI objects. Several tests
 * change a setting, call Restart and expect it read back, so they rely on PlayerPrefs outliving
 * Restart. Static flags on the fakes, such as loginFails, postFails and paymentApproved, decide
 * whether the sharing and store calls succeed.
 */
using System.Linq;
using OnePF;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void TheStartShowsTheMenuSignedInWithBuyAndTheSavedRecord()
    {
        // These are the start defaults the other tests build on: state 0, the start event logged,
        // the player signed in and the buy label shown.
        Assert.Equal(0, main.gameState);
        Assert.Contains("Start", Prime31.FlurryAnalytics.loggedEvents);
        Assert.Equal("Sign out", main.txtSignIn.text);
        Assert.True(main.goGameCenter.activeSelf && main.goAchievements.activeSelf);
        Assert.True(main.goTxtBuy.activeSelf);

        // Save flushes the value before Restart, and the record label shows two decimals, so 12.5
        // reads back as "12.50".
        PlayerPrefs.SetFloat("best", 12.5f);
        PlayerPrefs.Save();
        Restart();
        Assert.Equal("Record: 12.50", main.txtHighScore.text);
    }

    [Fact]
    public void PauseHoldsTheBallAndTheCountdownUntilResumed()
    {
        // Sixty frames of play move the ball first, so the z captured after pausing is a moving
        // value that must then stay fixed for sixty more frames.
        Do("click PlayClicked", "frames 60", "click pauseGame");
        float z = host.ball.transform.position.z;
        Do("frames 60");
        Assert.Equal(5, main.gameState);
        Assert.True(main.goPause.activeSelf);
        Assert.Equal(z, host.ball.transform.position.z);

        // One frame after resuming is enough for z to grow.
        Do("click unPauseGame", "frames 1");
        Assert.True(host.ball.transform.position.z > z);
        // Escape while paused keeps state 5, and going to the background afterwards does not
        // change it.
        Do("key escape", "frames 1");
        Assert.Equal(5, main.gameState);
        Do("key escape", "frames 1", "background");
        Assert.Equal(5, main.gameState);
        // After a crash and accepting the continue, pausing for 120 frames must leave the
        // countdown at "3", so the countdown does not run while paused.
        Do("foreground", "click unPauseGame", "crash", "click ContinueYesClicked", "click pauseGame", "frames 120");
        Assert.Equal("3", main.txtContinueCountdown.text);
    }

    [Fact]
    public void SettingsAreSavedAtOnceAndReadBackAtTheNextStart()
    {
        // Each toggle takes effect at once: night mode turns the score text black and the sound
        // toggle mutes both the main audio source and the global listener.
        Do("click settingsOpenClicked", "click settingsToggleNightMode", "click settingsToggleControls", "click settingsToggleSound");
        Assert.True(main.goSettings.activeSelf);
        Assert.Equal(Color.black, main.txtScore.color);
        Assert.Equal(0f, main.GetComponent<AudioSource>().volume);
        Assert.Equal(0f, AudioListener.volume);

        // After Restart each toggle's hide-left object is active, which is how the settings panel
        // shows the saved choice.
        Restart();
        Assert.True(main.nightMode);
        Assert.Equal(Color.black, main.txtScore.color);
        Assert.True(main.goSettingsColorModeHideLeft.activeSelf && main.goSettingsControlMethodHideLeft.activeSelf && main.goSettingsSoundHideLeft.activeSelf);
        Assert.Equal(0f, main.GetComponent<AudioSource>().volume);

        // Night mode carries into play: the first night wall, the night ball material and walls
        // whose names start with WallNight. With the controls toggled, a tilt of 0.5 moves the
        // ball to positive x.
        Do("click PlayClicked", "frames 10");
        Assert.True(main.goFirstWallNight.activeSelf);
        Assert.Same(main.materialBallNight, host.ball.GetComponent<MeshRenderer>().material);
        Assert.All(main.Walls.Cast<Transform>(), wall => Assert.StartsWith("WallNight", wall.gameObject.name));
        Do("tilt 0.5", "frames 10");
        Assert.True(host.ball.transform.position.x > 0);
    }

    [Fact]
    public void CreditsTakeThePlaceOfSettingsAndOpenTheirLinks()
    {
        // Credits replace settings and closing them brings settings back; the two link clicks are
        // checked through printed log lines.
        Do("click settingsOpenClicked", "click creditsClicked");
        Assert.True(main.goCredits.activeSelf);
        Assert.False(main.goSettings.activeSelf);
        Do("click creditsTwitterClicked", "click creditsMoreGamesClicked", "click creditsCloseClicked");
        Assert.True(main.goSettings.activeSelf);
        Assert.False(main.goCredits.activeSelf);
        Assert.Contains("URL opened: http://www.twitter.com/", Printed);
        Assert.Contains("URL opened: http://www.moregames.example/", Printed);
    }

    [Fact]
    public void SharingLogsInAndTweetsTheLastScore()
    {
        int posts = TwitterCombo.posts.Count;
        // Sharing during play posts nothing, and the 200 frames after declining to continue let
        // the end screen settle before its score is read.
        Do("click PlayClicked", "click shareTwitterClicked", "frames 60", "crash", "click ContinueNoClicked", "frames 200");
        Assert.Equal(posts, TwitterCombo.posts.Count);

        string score = main.txtEndScore.text;
        // While login fails nothing is posted; once it succeeds the same click logs in and posts a
        // message starting with the end score and a space.
        TwitterCombo.loginFails = true;
        Do("click shareTwitterClicked");
        Assert.Equal(posts, TwitterCombo.posts.Count);

        TwitterCombo.loginFails = false;
        Do("click shareTwitterClicked");
        Assert.True(TwitterCombo.isLoggedIn());
        Assert.StartsWith("I scored " + score + " ", TwitterCombo.posts.Last());
        Assert.Equal("Tweet sent!", main.txtMessage.text);

        TwitterCombo.postFails = true;
        // The 200 frames let the "Tweet sent!" notification clear before the failing post shows
        // its own message.
        Do("frames 200", "click shareTwitterClicked");
        Assert.Equal("Tweet not sent!", main.txtMessage.text);
    }

    [Fact]
    public void APurchaseIsRefusedUnlessTheStoreIsPaid()
    {
        // Until paymentApproved is set, buying reports failure and keeps the buy label; a restore
        // after approval hides it.
        Do("frames 200", "click buyClicked");
        Assert.Equal("Purchase failed. Try again.", main.txtMessage.text);
        Assert.True(main.goTxtBuy.activeSelf);

        OpenIAB.paymentApproved = true;
        Do("frames 200", "click restoreClicked");
        Assert.Equal("Ads removed. Thank you!", main.txtMessage.text);
        Assert.False(main.goTxtBuy.activeSelf);

        // Removing ads lasts past Restart: after a crash and declining to continue, the buy label
        // stays hidden and no interstitial is printed.
        Restart();
        Do("click PlayClicked", "frames 10", "crash", "click ContinueNoClicked");
        Assert.False(main.goTxtBuy.activeSelf);
        Assert.DoesNotContain("interstitial", Printed);
    }

    [Fact]
    public void SigningOutIsRememberedAcrossAStart()
    {
        // Signing out hides the leaderboard and achievements buttons and survives Restart; signing
        // back in stores 1 under "gp".
        Do("click signinoutToggleClicked");
        Assert.Equal("Sign in", main.txtSignIn.text);
        Assert.False(main.goGameCenter.activeSelf || main.goAchievements.activeSelf);

        Restart();
        Assert.Equal("Sign in", main.txtSignIn.text);
        Do("click signinoutToggleClicked", "click leaderboardClicked", "click achievementsClicked");
        Assert.Equal("Sign out", main.txtSignIn.text);
        Assert.Equal(1, PlayerPrefs.GetInt("gp"));
        Assert.Contains("Leaderboard shown", Printed);
        Assert.Contains("Achievements:", Printed);
    }

    [Fact]
    public void TheBackKeyClosesCreditsThenSettingsThenQuits()
    {
        // Each escape closes one layer, credits then settings, and only the third press, with
        // nothing open, sets hasQuit.
        Do("click settingsOpenClicked", "click creditsClicked", "key escape", "frames 1");
        Assert.True(main.goSettings.activeSelf && !main.goCredits.activeSelf);
        Do("key escape", "frames 1");
        Assert.False(main.goSettings.activeSelf);
        Assert.False(Application.hasQuit);
        Do("key escape", "frames 1");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void ANotificationSlidesInStaysTwoSecondsAndDropsASecondOne()
    {
        // The 200 frames let the startup notification clear. The second call arrives while the
        // first is shown and is dropped; after 5 frames the first sits at y -60, it is still there
        // after 124 frames and gone after 130.
        Do("frames 200");
        main.showNotification("first");
        main.showNotification("second");
        Do("frames 5");
        Assert.Equal(-60f, main.goNotification.transform.localPosition.y);
        Assert.Equal("first", main.txtMessage.text);
        Do("frames 119");
        Assert.Equal(-60f, main.goNotification.transform.localPosition.y);
        Do("frames 6");
        Assert.False(main.goNotification.activeSelf);
    }
}
