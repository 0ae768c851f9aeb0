// Stand-in for the Unity player loop. Host is the host-side entry (not Unity API): it registers and
// loads scenes, runs frames (Awake, OnEnable, Start, Update, coroutines, tweens, Destroy), sends
// pause and quit, and resets everything between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> behaviours = new List<Component>();
        static readonly List<Component> wakeQueue = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<string, int> sceneNames = new Dictionary<string, int>();
        internal static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int loading;

        /// <summary>Called once a frame after the coroutines, with the frame's length (DOTween hooks in here).</summary>
        internal static event Action<float> Tick;
        internal static event Action OnReset;

        /// <summary>Exceptions thrown by scripts' messages, coroutines and tween callbacks; logged, and the loop goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static int ExceptionCount => Exceptions.Count;
        public static int ActiveScene { get; private set; } = -1;

        /// <summary>Registers scene <paramref name="index"/>: <paramref name="build"/> creates its objects.</summary>
        public static void RegisterScene(int index, string name, Action build)
        {
            scenes[index] = build;
            sceneNames[name] = index;
        }

        /// <summary>
        /// What the asset behind a scene object or prefab would hold that a script needs: for list
        /// fields "Type.field", a count of blank items or the values themselves, as JSON; for an
        /// object field, the path of the scene object (or else Resources prefab) it refers to.
        /// </summary>
        public static void SetAssetData(GameObject go, string json) =>
            go.counts = Newtonsoft.Json.Linq.JObject.Parse(json).Properties().ToDictionary(p => p.Name, p => p.Value);

        internal static bool HasScene(string name) => sceneNames.ContainsKey(name);
        internal static void LoadScene(string name) => LoadScene(sceneNames[name]);

        /// <summary>Loads a registered scene at once: every object not kept on load goes, the scene's objects come alive.</summary>
        public static void LoadScene(int index)
        {
            foreach (var go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad && !g.isAsset).ToList())
                DestroyNow(go);
            ActiveScene = index;
            using (Loading()) scenes[index]();
        }

        /// <summary>Runs one frame of <paramref name="seconds"/> length.</summary>
        public static void RunFrame(float seconds)
        {
            Time.deltaTime = seconds;
            Time.time += seconds;
            Time.frameCount++;
            foreach (var op in pendingLoads.ToList())
            {
                if (!op.allowSceneActivation) continue;
                pendingLoads.Remove(op);
                LoadScene(op.sceneIndex);
                op.isDone = true;
            }
            foreach (var c in behaviours.ToList())
            {
                if (!c.started && c.awoken && !c.destroyed && c.enabledFlag && c.gameObject.activeInHierarchy)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            }
            // Only Update and OnGUI are sent each frame. This stub never sends FixedUpdate or
            // LateUpdate, which Unity calls on every physics step and after Update. OnGUI runs
            // once a frame here, where Unity may call it several times a frame, once for each GUI
            // event.
            foreach (var c in behaviours.ToList())
                if (c.started && !c.destroyed && c.enabledFlag && c.gameObject.activeInHierarchy) Send(c, "Update");
            StepCoroutines();
            Tick?.Invoke(seconds);
            foreach (var c in behaviours.ToList())
                if (c.started && !c.destroyed && c.enabledFlag && c.gameObject.activeInHierarchy) Send(c, "OnGUI");
            Input.EndFrame();
            foreach (var d in toDestroy.Where(d => d.at <= Time.time + 1e-4f).ToList())
            {
                toDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            behaviours.RemoveAll(c => c.destroyed);
        }

        /// <summary>Runs frames of <paramref name="frame"/> length for <paramref name="seconds"/>.</summary>
        public static void Run(float seconds, float frame = 1f / 30)
        {
            for (float t = 0; t < seconds - 1e-4f; t += frame) RunFrame(frame);
        }

        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);
        public static void Quit()
        {
            Application.quitRequested = true;
            Broadcast("OnApplicationQuit");
        }

        /// <summary>Clears every object, scene, coroutine, tween and exception, and sets the clock to 0.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) MarkDestroyed(go);
            objects.Clear(); behaviours.Clear(); wakeQueue.Clear(); coroutines.Clear(); toDestroy.Clear();
            scenes.Clear(); sceneNames.Clear(); pendingLoads.Clear(); Exceptions.Clear();
            loading = 0;
            ActiveScene = -1;
            Application.quitRequested = false;
            Time.time = 0; Time.frameCount = 0; Time.deltaTime = 0;
            Input.Reset();
            Resources.Clear();
            OnReset?.Invoke();
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var c in behaviours.ToList())
                if (!c.destroyed && c.awoken) Send(c, message, args);
        }

        internal static IEnumerable<GameObject> AllObjects() => objects.Where(o => !o.destroyed && !o.isAsset).ToList();

        internal static void Register(GameObject go) => objects.Add(go);

        internal static IDisposable Loading() { loading++; return new Scope(); }
        sealed class Scope : IDisposable
        {
            public void Dispose()
            {
                if (--loading > 0) return;
                while (wakeQueue.Count > 0)
                {
                    var list = wakeQueue.ToList();
                    wakeQueue.Clear();
                    foreach (var c in list) Wake(c);
                }
            }
        }

        internal static void Added(Component c)
        {
            if (c is Transform || c.gameObject.isAsset) return;
            behaviours.Add(c);
            if (loading > 0) wakeQueue.Add(c); else Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c.enabledFlag && !c.enabledCalled && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                c.enabledCalled = true;
                Send(c, "OnEnable");
            }
        }

        static IEnumerable<Component> Tree(GameObject go)
        {
            foreach (var c in go.components.ToList()) if (!(c is Transform)) yield return c;
            foreach (var child in go.transform.children.ToList())
                foreach (var c in Tree(child.gameObject)) yield return c;
        }

        internal static void Activated(GameObject go)
        {
            foreach (var c in Tree(go).ToList())
            {
                if (!behaviours.Contains(c)) continue;
                if (loading > 0) wakeQueue.Add(c); else Wake(c);
            }
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (var c in Tree(go).ToList())
            {
                if (!c.enabledCalled) continue;
                c.enabledCalled = false;
                Send(c, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float t) => toDestroy.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var all = Tree(go).ToList();
                foreach (var c in all) if (c.enabledCalled) { c.enabledCalled = false; Send(c, "OnDisable"); }
                foreach (var c in all) if (c.awoken) Send(c, "OnDestroy");
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) return;
                if (c.enabledCalled) { c.enabledCalled = false; Send(c, "OnDisable"); }
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            objects.Remove(go);
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>Calls a script's message by name, as Unity does: the most derived declaration, private ones too.</summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                // The return value is dropped, so a Start declared as IEnumerator never runs its
                // body here, whereas Unity starts it as a coroutine.
                m.Invoke(c, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
        }

        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methods.TryGetValue(key, out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
                if (m != null) break;
            }
            methods[key] = m;
            return m;
        }

        /// <summary>Logs an exception a script threw and counts it; the loop goes on.</summary>
        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines) if (co.owner == owner) co.done = true;
        }

        static void StepCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.Waiting()) continue;
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine co)
        {
            co.wait = null;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); co.done = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                co.wait = y ?? new object();
                return;
            }
            co.done = true;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal bool done;

        internal bool Waiting()
        {
            switch (wait)
            {
                case WaitForSeconds _: return Time.time < resumeAt - 1e-4f;
                case Coroutine c: return !c.done;
                case AsyncOperation op: return !op.isDone;
                default: return false;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
        /// <summary>
        /// Jumps straight to 0.9 while pending and to 1 once done. Unity's value climbs from 0
        /// towards 0.9 as the scene loads and holds at 0.9 while allowSceneActivation is false.
        /// </summary>
        public float progress => isDone ? 1 : 0.9f;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads a registered scene once the operation's allowSceneActivation is set (checked each frame).</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation { sceneIndex = sceneBuildIndex };
            Host.pendingLoads.Add(op);
            return op;
        }
        /// <summary>
        /// Loads at once in this stub, so the old scene's objects are destroyed and the new ones
        /// awoken before the call returns. Unity's SceneManager.LoadScene completes the load in the
        /// next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Host.LoadScene(sceneBuildIndex);
    }
}
