/*
 * When this wall leaves every camera's view, it tells the WallContainerScript on its parent object
 * to deactivate the first wall.
 */
using UnityEngine;

public class FirstWallScript : MonoBehaviour {

    private WallContainerScript _wallContainerScript;

	// Use this for initialization
	void Awake () {
        _wallContainerScript = transform.parent.GetComponent<WallContainerScript>();
	}

    void OnBecameInvisible()    {
        _wallContainerScript.deactivateFirstWall();
    }
}
