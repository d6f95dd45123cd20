/*
 * Covers local two-player play and the tournament flow. Static fields on the SDK fake, such as
 * serverDown, challengeCount and tournamentOpen, shape what the scene sees. Match feeds a finished
 * lobby result into a listener built around the manager on MultiplayerManagerGo. The tests check
 * the reported scores, seeded wall layouts, the parsing of match parameters and that a second
 * manager disables itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class MultiplayerTests : GameTest
{
    private GrantooMultiplayerScript tournament { get { return main.MultiplayerManagerGo.GetComponent<GrantooMultiplayerScript>(); } }

    /// <summary>The SDK hands back a match while its lobby is open, as OnlineMultiplayerClicked leaves it.</summary>
    private void Match(string paramsJSON)
    {
        // State 6 is set first because the match is delivered as if the lobby were open.
        main.gameState = 6;
        new GrantooMultiplayerListenerScript(tournament).SdkCompletedWithMatch(new Dictionary<string, string> {
            { "tournamentID", "t" }, { "matchID", "m" }, { "paramsJSON", paramsJSON } });
    }

    [Fact]
    public void TwoPlayersSteerTheirHalvesAndTheFirstToCrashLoses()
    {
        // The two touches steer the balls apart: after ten frames the first is at positive x and
        // the second at negative x.
        Do("click MultiplayerClicked", "touch 400 100 400 700", "frames 10");
        Assert.True(host.ball.transform.position.x > 0);
        Assert.True(host.ball2.transform.position.x < 0);

        // Crashing ball 2 makes player 1 the winner; 120 frames later the menu is back and ball 2
        // is hidden.
        Do("crash 2");
        Assert.True(main.goTxtWinner1.activeSelf);
        Assert.False(main.goTxtWinner2.activeSelf);
        Do("frames 120");
        Assert.Equal(0, main.gameState);
        Assert.False(host.ball2.GetComponent<MeshRenderer>().enabled);

        // In a second round, crashing ball 1 shows the other winner label.
        Do("frames 45", "click MultiplayerClicked", "frames 10", "crash 1");
        Assert.True(main.goTxtWinner2.activeSelf);
    }

    [Fact]
    public void ATournamentMatchIsPlayedAndItsScoreReported()
    {
        Do("click OnlineMultiplayerClicked", "frames 60");
        Assert.Equal(2, main.gameState);
        Assert.True(main.onlinemultiplayer);

        // The result carries the current matchId, the score as two invariant decimals in
        // visualScore, and that value times 100 in score, so "3.14" reports "314".
        Do("crash", "frames 60");
        string score = ballScript.score.ToString("F2", CultureInfo.InvariantCulture);
        Dictionary<string, object> result = PropellerSDK.results.Last();
        Assert.Equal(tournament.matchId, result["matchID"]);
        Assert.Equal(score, result["visualScore"]);
        Assert.Equal((float.Parse(score, CultureInfo.InvariantCulture) * 100).ToString(), result["score"]);
        Assert.Equal(0, main.gameState);
        Assert.True(main.goTxtPlay.activeSelf);
    }

    [Fact]
    public void ACopyOfTheTournamentManagerFromASecondLoadOfTheSceneDestroysItself()
    {
        // The copy is added while inactive so mainScriptGO is set before it wakes; on activation
        // it deactivates its own object and the first manager stays active.
        GameObject again = new GameObject("MultiplayerManager");
        again.SetActive(false);
        again.AddComponent<GrantooMultiplayerScript>().mainScriptGO = host.camera;
        again.SetActive(true);

        Assert.False(again.activeSelf);
        Assert.True(main.MultiplayerManagerGo.activeSelf);
    }

    [Fact]
    public void TheSameSeedBuildsTheSameWalls()
    {
        // Seed 42 is matched twice with a crash between, and the walls' x positions must repeat in
        // the same order.
        Match("{\"seed\": 42, \"adsAllowed\": true}");
        float[] walls = main.Walls.Cast<Transform>().Select(wall => wall.position.x).ToArray();
        Do("crash", "frames 60");
        Match("{\"seed\": 42, \"adsAllowed\": true}");

        Assert.Equal(walls, main.Walls.Cast<Transform>().Select(wall => wall.position.x));
    }

    [Fact]
    public void MatchParametersAreReadStrictlyForAdsAndLooselyForTheSeed()
    {
        // A seed that is not a number becomes 0 and the match still starts in state 2, while a
        // non-boolean adsAllowed makes Match throw InvalidCastException.
        Match("{\"seed\": \"none\", \"adsAllowed\": false}");
        Assert.Equal(0, tournament.seed);
        Assert.False(tournament.adsAllowed);
        Assert.Equal(2, main.gameState);

        Assert.Throws<InvalidCastException>(() => Match("{\"seed\": 1, \"adsAllowed\": \"yes\"}"));
    }

    [Fact]
    public void TheSdkFailingBringsTheMenuBack()
    {
        // With the server down the menu stays in state 0 and the loading object is hidden.
        PropellerSDK.serverDown = true;
        Do("click OnlineMultiplayerClicked");
        Assert.Equal(0, main.gameState);
        Assert.False(main.goLoading.activeSelf);
    }

    [Fact]
    public void TheChallengeBadgeShowsACountAboveZeroAndTheOpenTournamentIsAnnounced()
    {
        Assert.True(main.goMultiplayerChallengeNotification.activeSelf);
        Assert.Equal("1", main.txtMultiplayerChallengeNotificationCount.text);
        Assert.Equal("Online tournament available!", main.txtMessage.text);

        // By default the fake reports one challenge and an open tournament; clearing both before
        // Restart hides the badge and the notification.
        PropellerSDK.challengeCount = 0;
        PropellerSDK.tournamentOpen = false;
        Restart();
        Assert.False(main.goMultiplayerChallengeNotification.activeSelf);
        Assert.False(main.goNotification.activeSelf);
    }
}
