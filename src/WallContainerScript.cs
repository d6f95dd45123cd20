using UnityEngine;

/// <summary>
/// Parent of the first wall; MainScript switches it on again for each game.
/// </summary>
public class WallContainerScript : MonoBehaviour
{
    public void deactivateFirstWall ()
    {
        gameObject.SetActive(false);
    }
}
