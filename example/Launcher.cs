// The host's part of the start, what Unity does on launch and no more: the two scenes as short
// tables of the objects the scripts look up or that carry a script (all below them is
// placeholder), a fresh process (the game's statics anew), scene 0 loaded, frames run.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Launcher
{
    public const float FrameTime = 1f / 30;

    /// <summary>Starts the game as a new launch: a clean engine, the game's statics anew, scene 0 loaded.</summary>
    public static void Launch()
    {
        Host.Reset();
        Umeng.Analytics.Calls.Clear();
        // A new process: the game's statics as their initializers set them.
        Game.MyUtils = new MyUtilsClass();
        Game.FormulaUtils = new FormulaUtilsClass();
        Game.DataManager = new DataManagerClass();
        Game.m_Camera = null;
        SingletonManger.Instance = null;
        RegisterLayers();
        Host.RegisterScene(0, "Loader", Scene0);
        Host.RegisterScene(1, "Game", Scene1);
        Host.LoadScene(0);
    }

    /// <summary>Runs frames at the game's 30 per second, as fast as they go.</summary>
    public static void Run(float seconds) => Host.Run(seconds, FrameTime);

    /// <summary>Runs frames at the game's 30 per second in real time, so the game's clock (wall time) keeps pace.</summary>
    public static void RunRealTime(float seconds)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (int frame = 1; frame * FrameTime <= seconds + 1e-4f; frame++)
        {
            Host.RunFrame(FrameTime);
            double wait = frame * FrameTime - clock.Elapsed.TotalSeconds;
            if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
        }
    }

    /// <summary>Scene 0, the loader: Game (kept on load) and StartUI, which loads scene 1 once its bar fills.</summary>
    static void Scene0()
    {
        Add("Game", typeof(Game));
        Add("Game/MidwiferyCamera", typeof(Camera));
        Add("UmengAndroidLifeCycleCallBack", typeof(UmengAndroidLifeCycleCallBack));
        Add("StartUI", typeof(StartUI));
    }

    /// <summary>Scene 1, the game.</summary>
    static void Scene1()
    {
        Add("Main Camera", typeof(Camera), typeof(GestureControl)).tag = "MainCamera";
        Add("CameraUI", typeof(Camera));
        Add("CameraUI/Canvas", typeof(Canvas));
        Add("CameraUI/Canvas/otherPanel", typeof(CanvasGroup));
        Add("CameraUI/Canvas/TipsPanel", typeof(CanvasGroup));
        Add("CameraUI/Canvas/ResourceBar");
        Add("EventSystem", typeof(EventSystem));
    }

    /// <summary>The project's layers, by number (what Unity's tag manager holds).</summary>
    static void RegisterLayers()
    {
        string[] names = { };
        for (int i = 0; i < names.Length; i++) LayerMask.Layers[8 + i] = names[i];
    }

    /// <summary>Creates the object at <paramref name="path"/> (and the ones above it) with these components.</summary>
    static GameObject Add(string path, params Type[] components) => Add(path, null, components);

    /// <summary>As Add, with <paramref name="data"/>: the counts or values of list fields the asset holds.</summary>
    static GameObject Add(string path, string data, params Type[] components)
    {
        GameObject go = null;
        Transform parent = null;
        foreach (string part in path.Split('/'))
        {
            Transform found = null;
            if (parent == null)
            {
                GameObject root = GameObject.Find(part);
                found = root != null && root.transform.parent == null ? root.transform : null;
            }
            else
            {
                foreach (Transform child in parent)
                    if (child.name == part) found = child;
            }
            if (found == null)
            {
                found = new GameObject(part).transform;
                found.SetParent(parent, false);
            }
            parent = found;
            go = found.gameObject;
        }
        if (data != null) Host.SetAssetData(go, data);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }
}
