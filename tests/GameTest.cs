using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a new game from a clean engine and clean PlayerPrefs, the way the example does
/// (Launcher), and then acts as the player: taps buttons, steps frames, lets the clock run.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(dataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        PlayerPrefs.DeleteAll();
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }

    /// <summary>Launches the game and runs until scene 1 is up.</summary>
    protected void Launch(float seconds = 2)
    {
        Launcher.Launch();
        Launcher.Run(seconds);
        Assert.Equal(1, Host.ActiveScene);
    }

    /// <summary>Launches a returning player's game: <paramref name="saveJson"/> is the game's own save (PlayerPrefs).</summary>
    protected void LaunchWithSave(string saveJson, float seconds = 2)
    {
        PlayerPrefs.SetString(MySys.DataKey, saveJson);
        Launch(seconds);
    }

    protected static void Run(float seconds) => Launcher.Run(seconds);

    /// <summary>
    /// Lets the game clock (wall time, read by DataTimeRun) move on by whole seconds while frames
    /// run: one tick of a second per second, as the running game sees it.
    /// </summary>
    protected static void PassSeconds(int seconds)
    {
        FieldInfo lastTime = typeof(DataTimeRun).GetField("lastTime", BindingFlags.Instance | BindingFlags.NonPublic);
        for (int i = 0; i < seconds; i++)
        {
            var clock = Game.DataManager.DataTimeRun;
            lastTime.SetValue(clock, (long)lastTime.GetValue(clock) - 1000);
            Launcher.Run(1);
        }
    }

    /// <summary>The scene's trigger firing (no physics runs it): <paramref name="target"/>'s OnTriggerEnter with <paramref name="other"/>'s collider.</summary>
    protected static void Trigger(MonoBehaviour target, Component other) =>
        target.GetType().GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(target, new object[] { other.GetComponent<BoxCollider>() });

    protected static void Tap(UnityEngine.UI.Button button)
    {
        button.onClick.Invoke();
        Launcher.Run(2);
    }

    protected static T Find<T>(string path) where T : Component => GameObject.Find(path).GetComponent<T>();

    protected static BigNumber Money => Game.DataManager.DataUser.Money;
}
