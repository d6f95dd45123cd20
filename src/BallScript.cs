/*
 * Drives one player's ball. While playing, it moves forward at a speed that creeps up toward a
 * cap, steers sideways from touch or tilt input, and keeps the score as the distance travelled
 * along z. For player 1 it asks the MainScript on the camera to build a new wall each time the
 * ball passes the next wall mark. It sends each wall collision to a continue offer, a multiplayer
 * result or the end of the game. startMoving begins a run, and pauseMoving, unpauseMoving,
 * ContinueGame and EndGame switch the playing flag that gates all of Update.
 */
using UnityEngine;

public class BallScript : MonoBehaviour
{
    /// <summary>
    /// Gates every step in Update; startMoving and unpauseMoving set it, and StopPlaying and
    /// pauseMoving clear it.
    /// </summary>
    private bool	playing		   		=	false;
    //public control option
    public bool     multiplayer         =   false;
    /// <summary>
    /// Only player 1 looks up MainScript and the wall size, so wall generation, continues and
    /// EndGame depend on this being 1.
    /// </summary>
    public int      player              =   1;
    public float    moveSpeed           =   5.0f;
    public GameObject   Camera,              // 1st game cam
                        goTrail;                    // game trail object
    public TrailRenderer    goTrailRenderer;
    private MainScript      _mainScript;
    private MultiplayerScript _multiplayerScript;
    private float       forwardSpeed,       // Player's speed
                        speedIncrement  =   0.01f,  // The value the speed of the ball will be incremented by per game tick
                        wallSizeZ,                  // Z size of a single wall
                        nextWallZ;                  // Z position of the next wall
    public float        score;
    public AudioClip soundDeath;                    // Get the AudioClip for playing the death sound
    private bool        tiltControls        =   false;
    /// <summary>
    /// Stays false after startMoving until a new touch begins, so single-player steering ignores a
    /// finger that was already down when the run started.
    /// </summary>
    private bool        touchCleared        =   false;

    /// <summary>
    /// After a continue, the ball's z is added to the score saved at the first crash, so the two
    /// stretches of the run add up.
    /// </summary>
    private bool        usingContinue       =   false;
    private float       scoreBeforeContinue =   0;

    /// <summary>
    /// Awake this instance.
    /// Initialize wall related variables
    /// </summary>
    void Awake ()
    {
        // Player 1 reads MainScript from the camera; player 2 uses a MultiplayerScript on this
        // same object instead.
        if (player == 1)
        {
            _mainScript     =   Camera.GetComponent<MainScript>();
            wallSizeZ       =   _mainScript.wallSizeZ;      // Get the wall size
            // The first wall is due once the ball has travelled one wall length along z.
            nextWallZ       =   wallSizeZ;                  // Set the next wall to the same size
        }
        else
        {
            _multiplayerScript  =   GetComponent<MultiplayerScript>();
        }
    }
    /// <summary>
    /// Update this instance.
    /// Move the ball
    /// Generate a wall at appropriate times
    /// </summary>
    void Update ()
    {
        if (playing == true)
        {
            // Adds 0.01 each frame, so from the start value of 1 it takes roughly 2900 frames to
            // pass 30. Once above 30 it is reset to 30, then climbs by 0.01 again, so it stays at
            // about 30.
            forwardSpeed    =   (forwardSpeed   >   30)  ?   30  :   forwardSpeed + speedIncrement;
            transform.Translate(Vector3.forward * forwardSpeed * Time.deltaTime);

            if (player == 1)
            {
                if (transform.position.z >= nextWallZ)  {
                    // Floors z before adding the size: with a wall size of 10 and z at 10.3, the
                    // next wall is due at 20.
                    nextWallZ   =   Mathf.Floor(transform.position.z) + wallSizeZ;
                    _mainScript.createWall();                                           // Generate a wall
                }
            }
            if (usingContinue)
            {
                score   =   scoreBeforeContinue + transform.position.z;
            }
            else
            {
                score   =   transform.position.z;
            }
            // Each player steers at most once per frame, using the first qualifying touch, however
            // many fingers are down.
            bool        player1Touched  =   false;
            bool        player2Touched  =   false;

            if (tiltControls == false)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch   tempTouch   =   Input.GetTouch(i);
                    if (multiplayer == false)
                    {
                        if (touchCleared == false && tempTouch.phase == TouchPhase.Began)
                        {
                            touchCleared = true;
                        }
                        if (touchCleared == true)
                        {
                            // An ended or cancelled touch still uses up player 1's turn for this
                            // frame, so later touches in the list are ignored.
                            if (tempTouch.phase == TouchPhase.Began || tempTouch.phase == TouchPhase.Moved || tempTouch.phase == TouchPhase.Stationary)
                            {
                                if (player1Touched == false)
                                {
                                    // A touch on the right half moves the ball right; the left
                                    // half, including the exact centre, moves it left.
                                    if (tempTouch.position.x > Screen.width / 2)
                                    {
                                        transform.Translate(Vector3.right   *   moveSpeed   *   Time.deltaTime);
                                    }
                                    else
                                    {
                                        transform.Translate(Vector3.left    *   moveSpeed   *   Time.deltaTime);
                                    }
                                    player1Touched = true;
                                }
                            }
                            else
                            {
                                player1Touched = true;
                            }
                        }
                    }
                    else {
                        if (tempTouch.phase == TouchPhase.Began || tempTouch.phase == TouchPhase.Moved || tempTouch.phase == TouchPhase.Stationary)
                        {
                            if (player == 1 && player1Touched == false)
                            {
                                // In multiplayer the screen is split, and touches on the lower
                                // half steer player 1.
                                if (tempTouch.position.y < Screen.height / 2) {
                                    if (tempTouch.position.x > Screen.width / 2)
                                    {
                                        transform.Translate(Vector3.right   *   moveSpeed   *   Time.deltaTime);
                                    }
                                    else
                                    {
                                        transform.Translate(Vector3.left    *   moveSpeed   *   Time.deltaTime);
                                    }
                                    player1Touched = true;
                                    continue;   // this touch belongs to player 1, so skip the player 2 check
                                }
                            }
                            if (player == 2 && player2Touched == false)
                            {
                                // The upper half steers player 2 with left and right swapped: a
                                // touch left of centre moves the ball right.
                                if (tempTouch.position.y > Screen.height / 2) {
                                    if (tempTouch.position.x < Screen.width / 2)
                                    {
                                        transform.Translate(Vector3.right   *   moveSpeed   *   Time.deltaTime);
                                    }
                                    else
                                    {
                                        transform.Translate(Vector3.left    *   moveSpeed   *   Time.deltaTime);
                                    }
                                    player2Touched = true;
                                }
                            }
                        }
                    }

                }
            }
            else
            {
                if (player1Touched == false)
                {
                    // Tilt has a dead zone: sideways acceleration between -0.1 and 0.1 leaves the
                    // ball where it is.
                    if (Input.acceleration.x >= 0.1f)
                    {
                        transform.Translate(Vector3.right   *   moveSpeed   *   Time.deltaTime);
                    }
                    else if (Input.acceleration.x <= -0.1f)
                    {
                        transform.Translate(Vector3.left    *   moveSpeed   *   Time.deltaTime);
                    }
                    player1Touched = true;
                }
            }

        }
    }
    /// <summary>
    /// Halts movement, hides the trail and zeroes the speed, so a later startMoving restarts from
    /// speed 1.
    /// </summary>
    public void StopPlaying() {
        playing             =   false;
        goTrailRenderer.enabled = false;
        forwardSpeed        =   0;
    }
    void OnTriggerEnter(Collider other) {
		if (other.tag == "Wall") {
			// This game is done

            audio.PlayOneShot(soundDeath, 1.0F);
            if (player == 1)
            {
                // When player 1 hits a wall in local multiplayer, the result is handed to
                // MainScript with 2; online play ends the game directly.
                if (_mainScript.multiplayer)
                {
                    _mainScript.EndMultiplayerGame(2);
                }
                else if (_mainScript.onlinemultiplayer)
                {
                    EndGame(true);
                }
                else
                {
                    // In single player the first crash saves the score, freezes the ball and
                    // offers a continue, returning before EndGame. A crash during a continued run
                    // ends the game.
                    if (usingContinue == false)
                    {
                        scoreBeforeContinue = score;
                        pauseMoving();
                        _mainScript.ShowContinue();

                        return;
                    }
                    EndGame(true);
                }
            }
            else
            {
                _multiplayerScript.EndGame();
            }
		}
	}
    public void ContinueGame()
    {
        // Marks the run as continued, so the score adds to the saved one and the next crash ends
        // the game. It also restarts the wall mark from one wall length.
        usingContinue   =   true;
        nextWallZ       =   wallSizeZ;

        unpauseMoving();
    }
    /// <summary>
    /// Stops the ball and clears the continue state. If the score beats MainScript's highscore, it
    /// stores the score there and under the "best" PlayerPrefs key, then lets MainScript finish
    /// with the new-highscore flag and _wait.
    /// </summary>
    public void EndGame(bool _wait) {
        StopPlaying();
        bool    newHighscore    =   false;
        usingContinue           =   false;
        // Set highscore
        if (score > _mainScript.userHighscore)
        {
            newHighscore                =   true;
            _mainScript.userHighscore   =   score;

            PlayerPrefs.SetFloat("best", score);
            PlayerPrefs.Save();
        }
        scoreBeforeContinue     =   0;
        _mainScript.EndGame(newHighscore, _wait);
    }
    public void startMoving()  {
        playing             =   true;
        // Resets the wall mark, the speed and touchCleared, so a fresh run starts at speed 1 and
        // waits for a new touch.
        nextWallZ           =   wallSizeZ;
        forwardSpeed        =   1;
        goTrailRenderer.enabled = true;

        touchCleared        =   false;
    }
    public void pauseMoving() {
        // Unlike StopPlaying, pausing keeps the speed and trail, so unpauseMoving resumes at the
        // same speed.
        playing     =   false;
    }
    public void unpauseMoving() {
        playing     =   true;
    }
    public void setControls(int controlMethod) {
        // A value of 1 selects touch steering; any other value selects tilt.
        if (controlMethod == 1) {
            tiltControls        =   false;
        }
        else {
            tiltControls        =   true;
        }
    }
}
