// The example host: does the engine's part for the game's scripts. It builds in code the scene
// that the game's scene file would hold, switches it on, and then runs frames and hands in the
// player's touches, tilt, keys and button clicks, the physics engine's wall hits and the
// renderer's visibility reports, as typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Only one host works at a time: its constructor unloads the shared Engine scene, which drops
/// every object built before and resets the scripts' static fields, so Engine.Frame no longer runs
/// an earlier host's objects.
/// </summary>
public class GameHost
{
    // Labels and markers that sit inside a panel, so they show only with it.
    private const string Panels = "goNotification:txtMessage goContinueCountdown:txtContinueCountdown goTxtScore:txtScore " +
        "goHighScore:txtHighScore goResults:txtEndTitle,txtEndScore,goTxtEndTitle,goTxtEndText goSignIn:txtSignIn goLoading:txtLoading goPause:txtPause " +
        "goMultiplayerChallengeNotification:txtMultiplayerChallengeNotificationCount goTxtWinner1:txtWinner1 " +
        "goTxtWinner2:txtWinner2 goCredits:txtCredits,txtCreditsClose goTxtTitle1:txtTitle goTxtGuideLeft:txtGuideLeft " +
        "goTxtGuideRight:txtGuideRight goTxtGuideLeft2:txtGuideLeft2 goTxtGuideRight2:txtGuideRight2 " +
        "goSettings:goSignIn,txtSettingsControlMethod,txtSettingsColorMode,txtSettingsSound,goSettingsControlMethodHideLeft," +
        "goSettingsControlMethodHideRight,goSettingsColorModeHideLeft,goSettingsColorModeHideRight," +
        "goSettingsSoundHideLeft,goSettingsSoundHideRight";

    // Panels that the menu scene keeps hidden until the scripts show them.
    private const string Hidden = "goSettings goCredits goPause goContinue goContinueCountdown goResults goLoading " +
        "goNotification goTxtWinner1 goTxtWinner2 goBgWinner1 goBgWinner2 goTxtGuideLeft goTxtGuideRight goTxtGuideLeft2 " +
        "goTxtGuideRight2 goTxtScore butPause goMultiplayerChallengeNotification goGameCenter goAchievements";

    public readonly MainScript main;
    public readonly GameObject camera, ball, ball2;

    /// <summary>Builds the scene and switches it on; Start runs on the first frame.</summary>
    public GameHost()
    {
        // Unloading also leaves the engine stopped, so no script gets Awake or OnEnable until
        // LoadScene at the end, after every field below has been filled in.
        Engine.UnloadScene();
        camera = new GameObject("Main Camera");
        main = camera.AddComponent<MainScript>();
        camera.AddComponent<AudioSource>();
        // MainScript must sit on this camera object: Ball gives each BallScript this object as
        // Camera, and MultiplayerScript reaches MainScript through it.
        main.cameraPlayer1 = camera.AddComponent<Camera>();
        main.cameraPlayer2 = new GameObject("Camera Player 2").AddComponent<Camera>();
        main.bgColorMainMenu = new Color(0.2f, 0.6f, 0.9f);
        main.bgColors = new[] { new Color(0.9f, 0.3f, 0.3f), new Color(0.3f, 0.9f, 0.4f), new Color(0.3f, 0.4f, 0.9f), new Color(0.9f, 0.8f, 0.2f) };
        main.Walls = new GameObject("Walls").transform;
        main.goWalls = Wall("Wall");
        main.goWallsNight = Wall("WallNight");
        main.goFirstWall = FirstWall("FirstWall");
        main.goFirstWallNight = FirstWall("FirstWallNight");
        ball = Ball("ball", 1);
        ball2 = Ball("ball2", 2);
        // Switched off before LoadScene, so its MultiplayerScript gets Awake only when the scripts
        // switch ball2 on.
        ball2.SetActive(false);
        main.ball = ball;
        main.ball2 = ball2;
        main.ballTrail = ball.GetComponent<TrailRenderer>();
        main.ball2Trail = ball2.GetComponent<TrailRenderer>();
        main.MultiplayerManagerGo = new GameObject("MultiplayerManager");
        main.MultiplayerManagerGo.AddComponent<GrantooMultiplayerScript>().mainScriptGO = camera;

        // The plain UI fields and materials: one object each, named after its field.
        foreach (FieldInfo field in typeof(MainScript).GetFields())
        {
            // Skips fields already filled above (cameras, walls, balls, trails, the multiplayer
            // object) and fields that hold no Unity object, such as the colours; every other
            // Unity-object field gets a new object named after it.
            if (field.GetValue(main) != null || !typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType))
            {
                continue;
            }
            GameObject go = new GameObject(field.Name);
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(main, go);
            }
            else if (field.FieldType == typeof(Material))
            {
                field.SetValue(main, new Material { name = field.Name });
            }
            else
            {
                // A component field gets its own object holding that component, e.g. a UILabel
                // field gets an object of the same name with a new UILabel.
                field.SetValue(main, go.AddComponent(field.FieldType));
            }
        }
        main.goBgWinner1.AddComponent<UISprite>();
        main.goBgWinner2.AddComponent<UISprite>();
        main.goGameCenter.AddComponent<UISprite>();
        main.goNotification.transform.localPosition = new Vector3(0, 10, 0);
        // Each entry is "panel:child,child", and entries are split on single spaces, e.g.
        // "goResults:txtEndTitle,txtEndScore,goTxtEndTitle,goTxtEndText" puts four objects under
        // goResults; a double space would give an empty entry with no ':', and parts[1] would
        // throw.
        foreach (string panel in Panels.Split(' '))
        {
            string[] parts = panel.Split(':');
            foreach (string child in parts[1].Split(','))
            {
                Field(child).transform.parent = Field(parts[0]).transform;
            }
        }
        foreach (string name in Hidden.Split(' '))
        {
            // These are switched off after the parenting, so their children stay active themselves
            // but are off in the hierarchy while their panel is hidden, and LoadScene skips them
            // all.
            Field(name).SetActive(false);
        }
        Engine.LoadScene();
    }

    /// <summary>
    /// Looks up a public MainScript field by name and gives its GameObject, or the GameObject of
    /// the component it holds; an unknown name or an unset field ends in a NullReferenceException.
    /// </summary>
    private GameObject Field(string name)
    {
        object value = typeof(MainScript).GetField(name).GetValue(main);
        return value as GameObject ?? ((Component)value).gameObject;
    }

    /// <summary>
    /// MultiplayerScript is added after BallScript, and Camera is set here before any Awake,
    /// because its Awake reads BallScript.Camera to find MainScript.
    /// </summary>
    private GameObject Ball(string name, int player)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<MeshRenderer>();
        go.AddComponent<AudioSource>();
        go.AddComponent<Collider>();
        BallScript script = go.AddComponent<BallScript>();
        script.player = player;
        script.Camera = camera;
        script.goTrailRenderer = go.AddComponent<TrailRenderer>();
        script.soundDeath = new AudioClip { name = "death" };
        if (player == 2)
        {
            go.AddComponent<MultiplayerScript>();
        }
        return go;
    }

    /// <summary>
    /// A wall is tagged "Wall", carries a renderer and a collider, and is created switched off and
    /// outside main.Walls, so NearestWall never picks it.
    /// </summary>
    private static GameObject Wall(string name)
    {
        GameObject go = new GameObject(name) { tag = "Wall" };
        go.AddComponent<MeshRenderer>();
        go.AddComponent<Collider>();
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The first wall is a container holding one tagged piece with the collider and
    /// FirstWallScript; "offscreen" messages the pieces, and WallContainerScript switches off the
    /// whole container.
    /// </summary>
    private static GameObject FirstWall(string name)
    {
        GameObject container = new GameObject(name);
        container.AddComponent<WallContainerScript>();
        GameObject wall = new GameObject(name + "Piece") { tag = "Wall" };
        wall.AddComponent<Collider>();
        wall.AddComponent<FirstWallScript>();
        wall.transform.parent = container.transform;
        container.SetActive(false);
        return container;
    }

    /// <summary>Runs one typed command.</summary>
    public void Command(string line)
    {
        // Empty entries are dropped, so extra spaces do no harm and a blank line does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        switch (words[0])
        {
            case "click":
                MethodInfo button = typeof(MainScript).GetMethod(words.Length > 1 ? words[1] : string.Empty, Type.EmptyTypes);
                // The DeclaringType check turns away inherited methods, e.g. "click ToString"
                // prints "no button calls ToString" instead of calling object.ToString.
                if (button == null || button.DeclaringType != typeof(MainScript))
                {
                    Console.WriteLine("no button calls " + (words.Length > 1 ? words[1] : "nothing"));
                    return;
                }
                button.Invoke(main, BindingFlags.DoNotWrapExceptions, null, null, null);
                break;
            case "touch":
                Input.touches.Clear();
                // The words after "touch" are read as x y pairs: "touch 100 200 300 400" holds two
                // fingers, and an odd last number is dropped. Each touch starts as Began, and
                // Engine.Frame turns it Stationary after one frame, so it stays held until
                // "release".
                for (int i = 1; i + 1 < words.Length; i += 2)
                {
                    Input.touches.Add(new Touch { position = new Vector2(Number(words[i]), Number(words[i + 1])), phase = TouchPhase.Began });
                }
                break;
            case "release":
                Input.touches.Clear();
                break;
            case "tilt":
                // Only the x axis is set; Number parses with the invariant culture, so "0.5" reads
                // the same under any locale, and a missing value throws IndexOutOfRangeException.
                Input.acceleration = new Vector3(Number(words[1]), 0, 0);
                break;
            case "key":
                // The key is always Escape, whatever follows "key"; Engine.Frame clears keysDown
                // at the end of the next frame, so it counts as pressed for exactly one frame.
                Input.keysDown.Add(KeyCode.Escape);
                break;
            case "frames":
                // Each frame is 1/60 s before Time.timeScale is applied, so "frames 120" is two
                // seconds at normal speed; the loop stops early once the game quits.
                for (int i = int.Parse(words[1]); i > 0 && !Application.hasQuit; i--)
                {
                    Engine.Frame(1f / 60f);
                }
                break;
            case "crash":
                GameObject hit = words.Length > 1 && words[1] == "2" ? ball2 : ball;
                Transform wall = NearestWall(hit);
                if (wall == null)
                {
                    Console.WriteLine("no wall to hit");
                    return;
                }
                // No physics runs here: the ball is handed the wall's Collider as if it had
                // entered that wall's trigger.
                hit.SendMessage("OnTriggerEnter", wall.GetComponent<Collider>());
                break;
            case "offscreen":
                foreach (GameObject container in new[] { main.goFirstWall, main.goFirstWallNight })
                {
                    if (container.activeInHierarchy)
                    {
                        foreach (Transform piece in container.transform)
                        {
                            piece.gameObject.SendMessage("OnBecameInvisible");
                        }
                    }
                }
                break;
            case "background":
            case "foreground":
                Engine.Broadcast("OnApplicationPause", words[0] == "background");
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    private Transform NearestWall(GameObject hit)
    {
        // Only the z distance counts: with the ball at z 5 and walls at z 3 and 8, the wall at 3
        // wins (2 against 3). Ties keep child order, since OrderBy is stable, and no walls gives
        // null.
        return main.Walls.Cast<Transform>().OrderBy(wall => Math.Abs(wall.position.z - hit.transform.position.z)).FirstOrDefault();
    }

    /// <summary>Prints the screen: state, active panels, labels, balls, score and walls.</summary>
    public void Show()
    {
        List<string> panels = new List<string>();
        Console.WriteLine("gameState: " + main.gameState);
        foreach (FieldInfo field in typeof(MainScript).GetFields())
        {
            GameObject go = field.GetValue(main) as GameObject;
            // A go or but field is listed only while active in the hierarchy, so a child of a
            // hidden panel stays out even if it is switched on itself.
            if (go != null && go.activeInHierarchy && (field.Name.StartsWith("go") || field.Name.StartsWith("but")))
            {
                panels.Add(field.Name);
            }
            UILabel label = field.GetValue(main) as UILabel;
            if (label != null && label.gameObject.activeInHierarchy && label.text != string.Empty)
            {
                Console.WriteLine(field.Name + ": " + label.text);
            }
        }
        Console.WriteLine("panels: " + string.Join(" ", panels));
        Console.WriteLine("ball: " + ball.transform.position + (ball2.activeSelf ? "  ball2: " + ball2.transform.position : string.Empty));
        Console.WriteLine("score: " + main.txtScore.text + "  walls: " + main.Walls.childCount);
    }
}
