using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class GameplayTests : GameTest
{
    /// <summary>
    /// World x of the ball; it stays 0 until something steers, so the steering tests compare it
    /// with 0 and with an earlier reading.
    /// </summary>
    private float X { get { return host.ball.transform.position.x; } }

    /// <summary>
    /// Two decimals in the invariant culture, which is the form the game's score texts are checked
    /// against below.
    /// </summary>
    private string Shown(float score)
    {
        return score.ToString("F2", CultureInfo.InvariantCulture);
    }

    [Fact]
    public void WallsComeAheadOfTheBallAndItsSpeedGrowsTo30()
    {
        Do("click PlayClicked", "frames 2");
        float firstStep = host.ball.transform.position.z;
        Do("frames 3000");
        float z = host.ball.transform.position.z;
        Do("frames 1");

        // After the first 2 frames the ball has moved 2 * 1.01 / 60, about 0.034. Later one frame
        // moves 0.5, which is 30 per 60 frames.
        Assert.Equal(2 * 1.01f / 60, firstStep, 3);
        Assert.Equal(0.5f, host.ball.transform.position.z - z, 2);
        // One wall per whole unit travelled on top of the pool: at z = 412.7 the parent holds
        // wallPoolSize + 412 walls.
        Assert.Equal(main.wallPoolSize + (int)z, main.Walls.childCount);
        Assert.True(main.Walls.Cast<Transform>().Max(wall => wall.position.z) > z);
        Assert.NotEqual(main.bgColorMainMenu, main.cameraPlayer1.backgroundColor);
    }

    [Fact]
    public void TheFirstWallGoesOffOffscreenAndIsBackNextGame()
    {
        Do("click PlayClicked", "frames 60", "offscreen");
        Assert.False(main.goFirstWall.activeSelf);
        // A new game only starts after these 45 frames, and it makes the first wall active again.
        Do("crash", "click ContinueNoClicked", "frames 45", "click PlayClicked");
        Assert.True(main.goFirstWall.activeSelf);
    }

    [Fact]
    public void TouchSteersByScreenHalfOnceATouchBeganAfterTheStart()
    {
        // The touch comes before the start, so it doesn't steer. A touch at x 400 is in the right
        // half of the 480-wide default screen and steers right; one at x 50 steers back left.
        Do("touch 400 300", "frames 1", "click PlayClicked", "frames 10");
        Assert.Equal(0f, X);
        Do("touch 400 300", "frames 10");
        float right = X;
        Do("touch 50 300", "frames 5");
        Assert.True(right > 0 && X < right);
    }

    [Fact]
    public void TiltSteersOnlyBeyondItsDeadZone()
    {
        // This switches steering to tilt. A tilt of 0.09 leaves the ball in place, while 0.1 and
        // -0.1 move it, so the dead zone ends between the two values.
        Do("click settingsToggleControls", "click PlayClicked", "tilt 0.09", "frames 10");
        Assert.Equal(0f, X);
        Do("tilt 0.1", "frames 10");
        float right = X;
        Do("tilt -0.1", "frames 5");
        Assert.True(right > 0 && X < right);
    }

    [Fact]
    public void AContinuePlaysOnFromTheBankedScoreAfterACountdown()
    {
        Do("click PlayClicked", "frames 120", "crash");
        float banked = ballScript.score;
        Assert.Equal(7, main.gameState);
        Assert.True(main.goContinue.activeSelf);

        // Accepting puts the ball back at z 0 and leaves only the pooled walls. The countdown
        // drops one step every 30 frames, and play (state 2) has resumed 60 frames after it ends.
        Do("click ContinueYesClicked");
        Assert.Equal("3", main.txtContinueCountdown.text);
        Assert.Equal(0f, host.ball.transform.position.z);
        Assert.Equal(main.wallPoolSize, main.Walls.childCount);
        Do("frames 30");
        Assert.Equal("2", main.txtContinueCountdown.text);
        Do("frames 30");
        Assert.Equal("1", main.txtContinueCountdown.text);
        Do("frames 30", "frames 60");
        Assert.Equal(2, main.gameState);
        // The score goes on from the banked value: banked 5.0 plus 3.2 travelled since z 0 gives
        // 8.2.
        Assert.Equal(banked + host.ball.transform.position.z, ballScript.score, 3);
    }

    [Fact]
    public void AContinueIsOfferedOncePerGame()
    {
        // The second crash of the same game offers no continue and ends it after 60 frames; the
        // next game offers one again.
        Do("click PlayClicked", "frames 60", "crash", "click ContinueYesClicked", "frames 120", "crash");
        Assert.False(main.goContinue.activeSelf);
        Do("frames 60");
        Assert.Equal(0, main.gameState);
        Do("frames 45", "click PlayClicked", "frames 60", "crash");
        Assert.True(main.goContinue.activeSelf);
    }

    [Fact]
    public void NoOrTheBackKeyOnTheContinueEndsTheGameAtOnce()
    {
        Do("click PlayClicked", "frames 60", "crash", "click ContinueNoClicked");
        Assert.Equal(0, main.gameState);
        // The frame lets the escape key be read; it ends the game just as No does.
        Do("frames 45", "click PlayClicked", "frames 60", "crash", "key escape", "frames 1");
        Assert.Equal(0, main.gameState);
        Assert.True(main.goResults.activeSelf);
    }

    [Fact]
    public void WithNoVideoReadyACrashEndsTheGameAfterASecond()
    {
        // With no video from either service, the crash skips the offer and holds state 4 for 59
        // frames, then state 0 on the 60th.
        Advertisement.videoReady = Vungle.adAvailable = false;
        Do("click PlayClicked", "frames 60", "crash", "frames 59");
        Assert.False(main.goContinue.activeSelf);
        Assert.Equal(4, main.gameState);
        Do("frames 1");
        Assert.Equal(0, main.gameState);
    }

    [Fact]
    public void AVungleVideoCountsAsWatchedFrom90Percent()
    {
        Advertisement.videoReady = false;
        Vungle.watchedShare = 0.9;
        Do("click PlayClicked", "frames 60", "crash", "click ContinueYesClicked");
        Assert.True(main.goContinueCountdown.activeSelf);

        // The 90 frames cover the countdown. The second crash gets no offer, and 105 frames are 60
        // to end the game plus the 45 before a new start.
        Do("frames 90", "crash", "frames 105");
        Vungle.watchedShare = 0.89;
        Do("click PlayClicked", "frames 60", "crash", "click ContinueYesClicked");
        Assert.False(main.goContinueCountdown.activeSelf);
        Assert.Equal(0, main.gameState);
    }

    [Fact]
    public void GameOverShowsTheNewRecordSavesItAndReportsAchievements()
    {
        Do("click PlayClicked", "frames 3600", "crash", "click ContinueNoClicked");
        string record = Shown(ballScript.score);
        PlayGamesPlatform games = (PlayGamesPlatform)Social.Active;

        Assert.Equal("New record!", main.txtEndTitle.text);
        Assert.Equal(record, main.txtEndScore.text);
        Assert.Equal("Record: " + record, main.txtHighScore.text);
        Assert.Equal(new[] { "CgkIgJmO_YwbEAIQAg", "CgkIgJmO_YwbEAIQCA", "CgkIgJmO_YwbEAIQBg", "CgkIgJmO_YwbEAIQBQ", "CgkIgJmO_YwbEAIQBw" }, games.achievements.Keys);
        // The score goes to the board in hundredths: 123.456 is reported as 12345.
        Assert.Equal((long)(ballScript.score * 100), games.scores["CgkIgJmO_YwbEAIQAQ"]);
        // The new host reads the record back from the saved file.
        Restart();
        Assert.Equal("Record: " + record, main.txtHighScore.text);
    }

    [Fact]
    public void TheRecordIsWrittenOnlyWhenBeaten()
    {
        Do("click PlayClicked", "frames 120", "crash", "click ContinueNoClicked", "frames 45");
        string record = Shown(PlayerPrefs.GetFloat("best"));
        // This shorter game doesn't beat the first one, so the title, the saved "best" and the
        // record text keep the old value.
        Do("click PlayClicked", "frames 60", "crash", "click ContinueNoClicked");

        Assert.Equal("Your distance", main.txtEndTitle.text);
        Assert.Equal(Shown(ballScript.score), main.txtEndScore.text);
        Assert.Equal(record, Shown(PlayerPrefs.GetFloat("best")));
        Assert.Equal("Record: " + record, main.txtHighScore.text);
    }

    [Fact]
    public void AnInterstitialFollowsTheFirstGameThenEveryThirdAdMobAndChartboostInTurn()
    {
        List<string> ads = new List<string>();
        for (int game = 1; game <= 7; game++)
        {
            // Only output printed during this game is searched for the names of the two ad
            // services.
            int before = Printed.Length;
            Do("click PlayClicked", "frames 10", "crash", "click ContinueNoClicked");
            string shown = Printed.Substring(before);
            ads.Add(shown.Contains("AdMob") ? "AdMob" : shown.Contains("Chartboost") ? "Chartboost" : "-");
            Do("click PlayClicked");
            // Clicking Play right after the game starts play only when no interstitial was shown;
            // after an ad the state stays at 0.
            Assert.Equal(ads[game - 1] == "-" ? 2 : 0, main.gameState);
            Do("frames 45");
        }
        // Games 1, 4 and 7 show an ad, alternating between AdMob and Chartboost.
        Assert.Equal("AdMob - - Chartboost - - AdMob", string.Join(" ", ads));
    }
}
