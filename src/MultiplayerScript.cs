using UnityEngine;

/// <summary>
/// Sits beside player 2's BallScript in a local two-player game: when that ball hits a wall,
/// player 1 wins.
/// </summary>
public class MultiplayerScript : MonoBehaviour
{
    private MainScript _mainScript;

    void Awake ()
    {
        _mainScript = GetComponent<BallScript>().Camera.GetComponent<MainScript>();
    }

    public void EndGame ()
    {
        _mainScript.EndMultiplayerGame(1);
    }
}
