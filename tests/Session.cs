using System;
using System.IO;
using System.Threading;
using Example;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as example/ does: launches on a data folder of its own and runs typed commands.
/// </summary>
public static class Session
{
    public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-data-" + Environment.ProcessId);

    /// <summary>
    /// A launch; fresh empties the data folder first (a first launch), else it is a relaunch. A
    /// fresh launch stores sampleId as MixPanelSample stores its draw (1: no AB test, Mixpanel
    /// logs), unless it is 0, which leaves the draw to the sampler.
    /// </summary>
    public static void Launch(bool fresh = true, int seed = 1, int sampleId = 1)
    {
        if (fresh && Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        Application.persistentDataPath = DataPath;
        if (fresh && sampleId != 0)
        {
            Host.Reset();
            PlayerPrefs.SetInt("mixpanelGeneratedID", sampleId);
        }
        UnityEngine.Random.InitState(seed);
        Boot.Launch();
    }

    /// <summary>
    /// A first launch, then through the tutorial to the main menu.
    /// </summary>
    public static void ToMenu(int seed = 1)
    {
        Launch(true, seed);
        Run("wait 0.1", "call Play TutoManager.Play", "wait 0.1");
    }

    public static string Run(params string[] lines)
    {
        string output = string.Empty;
        foreach (string line in lines) output += Commands.Run(line);
        return output;
    }

    public static GameObject Find(string name)
    {
        return Commands.Find(name);
    }

    /// <summary>
    /// Runs a test on a thread with a large stack: a capture's flood fill recurses cell by cell.
    /// </summary>
    public static void Play(Action body)
    {
        Exception failure = null;
        Thread thread = new Thread(() =>
        {
            try { body(); }
            catch (Exception e) { failure = e; }
        }, 256 * 1024 * 1024);
        thread.Start();
        thread.Join();
        if (failure != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
    }

    /// <summary>
    /// What the game wrote to the console while body ran.
    /// </summary>
    public static string Logged(Action body)
    {
        TextWriter was = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { body(); }
        finally { Console.SetOut(was); }
        return log.ToString();
    }
}
