using System;
using System.IO;
using OnePF;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Starts the program as the start command does (the example host's scene, then one frame) on
/// saved values of its own, with every stand-in as a new user meets it.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string prefs = Path.GetTempFileName();
    private readonly StringWriter printed = new StringWriter();
    protected GameHost host;

    protected GameTest()
    {
        Advertisement.videoReady = Vungle.adAvailable = true;
        Vungle.watchedShare = 1.0;
        TwitterCombo.loginFails = TwitterCombo.postFails = OpenIAB.paymentApproved = false;
        PropellerSDK.challengeCount = 1;
        PropellerSDK.tournamentOpen = true;
        PropellerSDK.serverDown = false;
        Console.SetOut(printed);
        Restart();
    }

    protected MainScript main { get { return host.main; } }
    protected BallScript ballScript { get { return host.ball.GetComponent<BallScript>(); } }
    protected string Printed { get { return printed.ToString(); } }

    /// <summary>Starts the program again on the values saved so far.</summary>
    protected void Restart()
    {
        PlayerPrefs.filePath = prefs;
        host = new GameHost();
        host.Command("frames 1");
    }

    protected void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            host.Command(command);
        }
    }

    public void Dispose()
    {
        Engine.UnloadScene();
        File.Delete(prefs);
    }
}
