/*
 * Keeps one persistent object that links MainScript to the PropellerSDK multiplayer flow. Start
 * turns on notifications and asks for tournament info. launchMultiplayer opens the SDK with the
 * listener, which calls back into launchMultiplayerGame, sdkCompleted or errorOccured.
 * launchMultiplayerGame stores the tournament, match, seed and ad flag, and reportScore later
 * sends that tournament and match back with the score. The OnPropellerSDK methods toggle main-menu
 * notifications.
 */
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;

public class GrantooMultiplayerScript : MonoBehaviour {
  private PropellerSDKListener multiplayerListener;
  /// <summary>
  /// Because the flag is static, it outlives scene loads and is shared by every instance.
  /// </summary>
  private static bool multiplayerInitialized = false;

  public string tournamentId = string.Empty;
  public string matchId = string.Empty;
  public long seed = 0;
  public bool adsAllowed = true;

  public GameObject mainScriptGO;
  private MainScript mainScript;

  void Awake() {
    mainScript = mainScriptGO.GetComponent<MainScript>();
    // Only the first instance lives on; a copy from a later load of the scene destroys itself.
    if (!multiplayerInitialized) {
      DontDestroyOnLoad(this.gameObject);

      // No listener is made in the editor, so launchMultiplayer and reportScore pass null there.
      if (!Application.isEditor) {
        multiplayerListener = new GrantooMultiplayerListenerScript(this);
      }

      multiplayerInitialized = true;
    }
    else {
      Destroy(this.gameObject);
    }
  }

  // Use this for initialization
  void Start() {
    PropellerSDK.EnableNotification(PropellerSDK.NotificationType.all);
    PropellerSDK.SyncTournamentInfo();
  }

  public void launchMultiplayer() {
    PropellerSDK.Launch(multiplayerListener);
  }

  public void launchMultiplayerGame(string _tournamentID, string _matchID, long _seed, bool _adsAllowed) {        
    tournamentId = _tournamentID;
    matchId = _matchID;
    seed = _seed;
    adsAllowed = _adsAllowed;
    mainScript.OnlineMultiplayerGameStarted();
  }

  public void reportScore(string score, string visualScore) {
    Dictionary<string, object> reportData = new Dictionary<string, object>();
    reportData.Add("tournamentID", tournamentId);
    reportData.Add("matchID", matchId);
    reportData.Add("score", score);
    reportData.Add("visualScore", visualScore);
    // The IDs come from the last launchMultiplayerGame call, so that call must come first.
    PropellerSDK.LaunchWithMatchResult(reportData, multiplayerListener);
  }

  public void errorOccured() {
    mainScript.goLoading.SetActive(false);
    mainScript.gameState = GAME_STATE.INMAINMENU;
    mainScript.ShowMainMenu();
  }

  public void sdkCompleted() {
    mainScript.goLoading.SetActive(false);
    mainScript.gameState = GAME_STATE.INMAINMENU;
    mainScript.ShowMainMenu();
  }

  public void syncChallengeCount() {
    PropellerSDK.SyncChallengeCounts();
  }

  public void OnPropellerSDKChallengeCountUpdated(string count) {
    // int.Parse throws on non-numeric text. A count of "3" shows the badge with 3, and "0" hides
    // it.
    int countInt = int.Parse(count);
    if (countInt > 0) {
      mainScript.txtMultiplayerChallengeNotificationCount.text = count;
      mainScript.goMultiplayerChallengeNotification.SetActive(true);            
    }
    else {
      mainScript.goMultiplayerChallengeNotification.SetActive(false);
    }
  }

  public void OnPropellerSDKTournamentInfo(Dictionary<string, string> tournamentInfo) {
    // A null or empty dictionary means no tournament, so no notification is shown.
    if (tournamentInfo == null || tournamentInfo.Count == 0) { 
      return;
    }

    mainScript.showNotification("Online tournament available!");
  }
}
