// Stand-in for the rest of UnityEngine that the game touches: Debug, Application, Screen,
// PlayerPrefs (a JSON file), Resources (files under Resources/ and blank placeholders), Input
// (none unless the host sets it), Physics (hits nothing), Camera, CanvasGroup, Animator, audio,
// particles, colliders and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        /// <summary>The folder for the save and data files: the setting GAME_DATA_DIR, else the program's folder.</summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string d && d.Length > 0 ? d : AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string dataPath => persistentDataPath;
        public static int targetFrameRate = -1;
        public static bool quitRequested { get; internal set; }
        /// <summary>Quits as the host does: the scripts hear OnApplicationQuit.</summary>
        public static void Quit() => Host.Quit();
        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name)
        {
            if (Host.HasScene(name)) Host.LoadScene(name);
            else Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
        }
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static Rect safeArea = new Rect(0, 0, width, height);
    }

    /// <summary>Keeps the prefs in PlayerPrefs.json in Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string> Read() =>
            System.IO.File.Exists(File) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
        static void Write(Dictionary<string, string> prefs)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(File));
            System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(prefs, Formatting.Indented));
        }
        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Read().TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) { var p = Read(); p[key] = value; Write(p); }
        public static void DeleteAll() => Write(new Dictionary<string, string>());
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }
    public class Sprite : Object { }
    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }
    public class AudioClip : Object
    {
        public float length => 1f;
    }

    /// <summary>
    /// TextAssets are read from Resources/&lt;path&gt;.json (or .txt) beside the program. A GameObject is
    /// a blank placeholder prefab named after the file; Resources/&lt;path&gt;.json, if there, holds the
    /// counts of its list fields. Sprites, clips and materials are blank placeholders.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static void Clear() => assets.Clear();

        internal static string ReadText(string path)
        {
            foreach (var ext in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(Root, path + ext);
                if (System.IO.File.Exists(file)) return System.IO.File.ReadAllText(file);
            }
            return null;
        }

        /// <summary>A child the prefab's data file lays out, at a path below the prefab (the prefab itself for ""), with its components.</summary>
        static void AddChild(GameObject prefab, string path, IEnumerable<string> components)
        {
            Transform t = prefab.transform;
            foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                Transform next = t.children.FirstOrDefault(c => c.name == part);
                if (next == null)
                {
                    next = new GameObject(part, true, false) { isAsset = true }.transform;
                    next.SetParent(t, false);
                }
                t = next;
            }
            foreach (string type in components)
            {
                var c = (Component)Activator.CreateInstance(Placeholders.FindType(type), true);
                t.gameObject.Attach(c, false);
            }
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            if (assets.TryGetValue(key, out var cached)) return cached;
            string name = Path.GetFileName(path);
            Object asset = null;
            if (type == typeof(TextAsset))
            {
                string text = ReadText(path);
                if (text != null) asset = new TextAsset { text = text, name = name };
            }
            else if (type == typeof(GameObject))
            {
                var go = new GameObject(name, true, false) { isAsset = true };
                string data = ReadText(path);
                if (data != null)
                {
                    go.counts = JObject.Parse(data).Properties().ToDictionary(p => p.Name, p => p.Value);
                    if (go.counts.TryGetValue("children", out var children))
                        foreach (var child in (JObject)children)
                            AddChild(go, child.Key, child.Value.Select(c => (string)c));
                }
                asset = go;
            }
            else if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Material))
            {
                asset = (Object)Activator.CreateInstance(type);
                asset.name = name;
            }
            if (asset != null) assets[key] = asset;
            return asset;
        }
    }

    public enum KeyCode { Escape }
    public enum TouchPhase { Began, Ended }

    public struct Touch
    {
        public int fingerId;
        public int tapCount;
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    /// <summary>No input unless the host sets it; the Down/Up flags last one frame.</summary>
    public static class Input
    {
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;

        /// <summary>Host side: the mouse as it is this frame.</summary>
        public static void SetMouse(Vector3 position, bool pressed)
        {
            down[0] = pressed && !held[0];
            up[0] = !pressed && held[0];
            held[0] = pressed;
            mousePosition = position;
        }
        /// <summary>Host side: an axis value for the next frame (e.g. "Mouse ScrollWheel").</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void SetTouches(params Touch[] t) => touches = t;
        public static void SetKeyDown(KeyCode key) => keysDown.Add(key);

        internal static void EndFrame()
        {
            Array.Clear(down, 0, 3); Array.Clear(up, 0, 3);
            axes.Clear(); keysDown.Clear();
        }
        internal static void Reset()
        {
            EndFrame(); Array.Clear(held, 0, 3);
            touches = new Touch[0]; mousePosition = Vector3.zero;
        }
    }

    public static class LayerMask
    {
        /// <summary>The project's layer names by number (Unity's built-in ones, then what the host adds).</summary>
        public static readonly Dictionary<int, string> Layers = new Dictionary<int, string>
        {
            { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" },
        };
        public static int NameToLayer(string layerName) => Layers.FirstOrDefault(p => p.Value == layerName).Value == null ? -1 : Layers.First(p => p.Value == layerName).Key;
    }

    /// <summary>There is no physics scene: a ray hits nothing (the host calls a tapped object's handler instead).</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default; return false; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main => Host.AllObjects().Where(g => g.tag == "MainCamera").SelectMany(g => g.components).OfType<Camera>().FirstOrDefault(c => !c.destroyed);

        /// <summary>A pinhole camera looking along its forward axis, on a Screen-sized image.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            float depth = Math.Max(d.z, 0.01f);
            float f = Screen.height / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360);
            return new Vector3(Screen.width / 2f + d.x / depth * f, Screen.height / 2f + d.y / depth * f, d.z);
        }
        public Ray ScreenPointToRay(Vector3 s)
        {
            float f = Screen.height / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360);
            return new Ray(transform.position, new Vector3((s.x - Screen.width / 2f) / f, (s.y - Screen.height / 2f) / f, 1).normalized);
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
    }

    public sealed class Canvas : Behaviour { }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime;
        public bool IsName(string name) => state == name;
    }

    /// <summary>Keeps its parameters; the current state is the last trigger set (or the state a bool leads to), played out at once.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        string state = "";
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            // The asset's controller: "Animator.<parameter>" names the state a true parameter leads to.
            var controller = gameObject.RootCounts();
            if (value && controller != null && controller.TryGetValue("Animator." + name, out var next)) state = (string)next;
        }
        public void SetTrigger(string name) => state = name;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state, normalizedTime = 1 };
    }

    /// <summary>Keeps play state; makes no sound.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public enum ParticleSystemStopAction { Callback }

    /// <summary>Keeps play state; draws nothing.</summary>
    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            public ParticleSystemStopAction stopAction { get; set; }
        }
        public MainModule main => new MainModule();
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Collider : Component { }
    public class BoxCollider : Collider { }

    public class TextMesh : Component
    {
        public string text;
    }

    public static class GUI
    {
        static string clicked;
        /// <summary>Nothing is drawn; a button is clicked once the host has clicked its label.</summary>
        public static bool Button(Rect position, string text)
        {
            if (text != clicked) return false;
            clicked = null;
            return true;
        }
        /// <summary>Host side: the button with this label is clicked on the next OnGUI pass.</summary>
        public static void Click(string text) => clicked = text;
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
            cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - new Vector2(Screen.width / 2f, Screen.height / 2f) - (Vector2)rect.position;
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public class PropertyAttribute : Attribute { }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
        public AddComponentMenu(string menuName, int order) { }
    }
}

namespace UnityEngine.Scripting
{
    public sealed class PreserveAttribute : Attribute { }
}

namespace UnityEngine.AI
{
    /// <summary>Walks straight to its destination at its speed each frame (there is no navigation mesh).</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        bool hasPath;
        public float speed = 3.5f;
        public bool isStopped;
        public Vector3 velocity { get; set; }
        public Vector3 destination { get => hasPath ? target : transform.position; set => SetDestination(value); }
        public Vector3 nextPosition { get => transform.position; set => transform.position = value; }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasPath = true;
            return true;
        }

        void Update()
        {
            if (!hasPath || isStopped) { velocity = Vector3.zero; return; }
            Vector3 from = transform.position;
            Vector3 to = Vector3.MoveTowards(from, target, speed * Time.deltaTime);
            transform.position = to;
            velocity = Time.deltaTime > 0 ? (to - from) / Time.deltaTime : Vector3.zero;
        }
    }
}
