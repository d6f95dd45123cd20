/*
 * Connects PropellerSDK callbacks to GrantooMultiplayerScript. An exit returns the game to the
 * main menu and refreshes the challenge count. A failure only returns to the menu. A match result
 * is unpacked into tournament ID, match ID, seed and ad flag, and the game is started with them.
 */
using UnityEngine;
using System.Collections;
using GooglePlayGames;
using System.Collections.Generic;

public class GrantooMultiplayerListenerScript : PropellerSDKListener {
  private GrantooMultiplayerScript multiplayerManager;

  public GrantooMultiplayerListenerScript(GrantooMultiplayerScript _multiplayerManager) {
    multiplayerManager = _multiplayerManager;
  }

  public override void SdkCompletedWithExit() {
    multiplayerManager.sdkCompleted();
    multiplayerManager.syncChallengeCount();
  }

  public override void SdkCompletedWithMatch(Dictionary<string, string> matchResult) {
    string tournamentId = matchResult["tournamentID"];
    string matchId = matchResult["matchID"];
    Hashtable paramsJSON = NGUIJson.jsonDecode(matchResult["paramsJSON"]) as Hashtable;
    long _seed = 0;
    // The seed is read as text first so any boxed JSON number parses, for example "12345" becomes
    // 12345. If parsing fails, TryParse leaves the seed at 0.
    long.TryParse(paramsJSON["seed"].ToString(), out _seed);
    // This unboxes, so adsAllowed must be decoded as a bool.
    bool _adsAllowed = (bool)(paramsJSON["adsAllowed"]);
    multiplayerManager.launchMultiplayerGame(tournamentId, matchId, _seed, _adsAllowed);
  }

  public override void SdkFailed(string reason) {
    multiplayerManager.errorOccured();
  }
}
