// Stand-in for Unity's object model: Object, GameObject, Component, Transform, RectTransform,
// Behaviour and MonoBehaviour, with placeholders standing in for the scene and prefab assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objName;
        public virtual string name { get => objName; set => objName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// ToString gives the bare name here, while Unity's adds the type in parentheses after it.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

        static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Anything that is neither a GameObject nor a component, such as an asset object,
            // comes back as the same instance here, where Unity's Instantiate returns a fresh copy
            // of it.
            if (source == null) return original;
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            using (Host.Loading())
            {
                copy = CopyTree(source, parent, map);
                copy.name = source.name + "(Clone)";
                copy.counts = source.RootCounts();
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
                foreach (var pair in map.ToList())
                    if (pair.Value is Component c && !(c is Transform)) Placeholders.Fill(c);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.selfActive, false);
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            src.transform.CopyTo(go.transform);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                map[c] = nc;
                // The copy comes alive (Awake, OnEnable) once the copy is made, as in Unity.
                go.Attach(nc, true);
            }
            foreach (var child in src.transform.children.ToList())
                CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            bool engine = t.Assembly == typeof(Object).Assembly;
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                   && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.Name.Contains("k__BackingField") && !engine) continue;
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
            }
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Transform) return;
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
            dst.enabledFlag = src.enabledFlag;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                // Every UnityEvent in a clone starts with no listeners here, while Unity copies an
                // event's serialized (persistent) listeners into the clone and drops only those
                // added in code.
                case Events.UnityEventBase e: return Activator.CreateInstance(e.GetType(), true);
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in l) nl.Add(CopyValue(item, map));
                    return nl;
                // Other values, including instances of serializable classes, are shared with the
                // source by reference here, whereas Unity's serialization gives the clone its own
                // copies of such nested objects.
                default: return v;
            }
        }

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            Host.ScheduleDestroy(obj, t);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }
        public static T FindObjectOfType<T>() where T : Object =>
            Host.AllObjects().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool keepOnLoad;
        internal bool isAsset;
        internal int placeholderDepth;
        /// <summary>Counts (or values) for list fields, read from a prefab's data file or the scene table.</summary>
        internal Dictionary<string, Newtonsoft.Json.Linq.JToken> counts;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true, true) { }
        internal GameObject(string name, bool active, bool wake)
        {
            this.name = name;
            selfActive = active;
            // Every GameObject gets a RectTransform as its transform here, even outside a canvas,
            // while in Unity a new GameObject gets a plain Transform.
            Attach(new RectTransform(), false);
            Host.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => !destroyed && !isAsset && selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool was = activeInHierarchy;
            selfActive = value;
            if (!was && activeInHierarchy) Host.Activated(this);
            else if (was && !activeInHierarchy) Host.Deactivated(this);
        }

        internal void Attach(Component c, bool wake)
        {
            c.gameObject = this;
            components.Add(c);
            if (wake) Host.Added(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            using (Host.Loading()) Placeholders.Fill(c);
            Host.Added(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            // When nothing matches, a concrete non-Transform component type is added on the spot
            // and returned, where Unity's GetComponent returns null and adds nothing.
            return Placeholders.CanAdd(type) ? AddComponent(type) : null;
        }
        public Component GetComponent(string type)
        {
            Type t = Placeholders.FindType(type);
            return t == null ? null : GetComponent(t);
        }
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive, true);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> list, bool inactive, bool root)
        {
            if (go.destroyed || !inactive && !go.selfActive) return;
            list.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
            foreach (var child in go.transform.children.ToList()) Collect(child.gameObject, list, inactive, false);
        }

        internal Dictionary<string, Newtonsoft.Json.Linq.JToken> RootCounts()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.counts != null) return t.gameObject.counts;
            return null;
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (var go in Host.AllObjects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.children.FirstOrDefault(c => c.name == parts[i] && !c.destroyed);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal bool enabledFlag = true;
        internal bool awoken, started, enabledCalled;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(string type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        public bool isActiveAndEnabled => enabledFlag && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() => Host.StopCoroutines(this);
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentT;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get => parentT; set => SetParent(value); }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;

        public Vector3 position
        {
            get
            {
                if (parentT == null) return localPosition;
                Vector3 s = parentT.lossyScale;
                // The local offset is scaled by the parent's lossy scale but never turned by the
                // parent's rotation, as Unity would do; rotation is kept only as Euler angles.
                return parentT.position + new Vector3(localPosition.x * s.x, localPosition.y * s.y, localPosition.z * s.z);
            }
            set
            {
                if (parentT == null) { localPosition = value; return; }
                Vector3 s = parentT.lossyScale, d = value - parentT.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }
        public Vector3 lossyScale
        {
            get
            {
                if (parentT == null) return localScale;
                Vector3 p = parentT.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }
        public Vector3 eulerAngles
        {
            // World angles are the plain sum of parent and local angles, not wrapped into 0 to
            // 360, whereas Unity multiplies the rotations.
            get => parentT == null ? localEulerAngles : parentT.eulerAngles + localEulerAngles;
            set => localEulerAngles = parentT == null ? value : value - parentT.eulerAngles;
        }
        public Quaternion localRotation { get => Quaternion.Euler(localEulerAngles); set => localEulerAngles = value.euler; }
        public Vector3 forward
        {
            get
            {
                float yaw = eulerAngles.y * Mathf.PI / 180, pitch = eulerAngles.x * Mathf.PI / 180;
                return new Vector3((float)(Math.Sin(yaw) * Math.Cos(pitch)), (float)-Math.Sin(pitch), (float)(Math.Cos(yaw) * Math.Cos(pitch)));
            }
            set => LookAt(position + value);
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            // Only the world position is kept: local rotation and scale stay as they were, while
            // Unity also adjusts them so the world rotation and scale stay.
            if (worldPositionStays) position = world;
            bool now = gameObject.activeInHierarchy;
            if (!was && now) Host.Activated(gameObject);
            else if (was && !now) Host.Deactivated(gameObject);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                // Where Unity's Find returns null for a missing child, this one creates an empty
                // placeholder child of that name and goes on down the path; only the cases below
                // return null.
                if (next == null)
                {
                    // A clone exists only once a script made it: it is never a placeholder.
                    if (t.gameObject.isAsset || t.gameObject.destroyed || part.EndsWith("(Clone)")) return null;
                    next = Placeholders.Child(t, part);
                }
                t = next;
            }
            return t;
        }
        /// <summary>
        /// An index past the last child adds placeholder children named by their index until it
        /// exists, where Unity throws for an out-of-range index.
        /// </summary>
        public Transform GetChild(int index)
        {
            while (children.Count <= index) Placeholders.Child(this, children.Count.ToString());
            return children[index];
        }
        public void SetSiblingIndex(int index)
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Mathf.Clamp(index, 0, parentT.children.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            float yaw = (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI);
            float pitch = (float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / Math.PI);
            eulerAngles = new Vector3(pitch, yaw, 0);
        }
        public void Rotate(Vector3 euler) => localEulerAngles += euler;
        /// <summary>
        /// Both Rotate overloads add to the local Euler angles, so an axis of (0,1,0) and 90 adds
        /// 90 to y; Unity applies a quaternion rotation about the axis, which differs once
        /// rotations about several axes mix.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) => localEulerAngles += axis * angle;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal virtual void CopyTo(Transform t)
        {
            t.localPosition = localPosition;
            t.localScale = localScale;
            t.localEulerAngles = localEulerAngles;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Offsets treat the rect as centred on anchoredPosition, using half of sizeDelta whatever
        /// the pivot, while Unity offsets by sizeDelta scaled by the pivot and by the anchors.
        /// </summary>
        public Vector2 offsetMin { get => anchoredPosition - sizeDelta / 2; set { var max = offsetMax; sizeDelta = max - value; anchoredPosition = (max + value) / 2; } }
        public Vector2 offsetMax { get => anchoredPosition + sizeDelta / 2; set { var min = offsetMin; sizeDelta = value - min; anchoredPosition = (value + min) / 2; } }
        /// <summary>
        /// Setting anchoredPosition3D keeps only x and y here; Unity also writes z into
        /// localPosition.
        /// </summary>
        public Vector3 anchoredPosition3D { get => new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z); set => anchoredPosition = value; }
        /// <summary>
        /// The size is sizeDelta alone, as there are no anchors; in Unity it also spans the
        /// distance between the anchors.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);

        internal override void CopyTo(Transform t)
        {
            base.CopyTo(t);
            if (t is RectTransform r)
            {
                r.anchoredPosition = anchoredPosition; r.sizeDelta = sizeDelta;
                r.pivot = pivot;
            }
        }
    }

    /// <summary>
    /// Placeholders stand in for the scene and prefab assets, which are not in the project: an
    /// object holds whatever child or component a script asks of it, and a script's null
    /// serialized object fields get blank children named after the field.
    /// </summary>
    internal static class Placeholders
    {
        const int MaxDepth = 6;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static Transform Child(Transform parent, string name)
        {
            var go = new GameObject(name, true, false) { placeholderDepth = parent.gameObject.placeholderDepth + 1 };
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        /// <summary>The nearest existing object of that name below <paramref name="parent"/> (the asset's own layout).</summary>
        static Transform Descendant(Transform parent, string name)
        {
            var level = new List<Transform> { parent };
            while (level.Count > 0)
            {
                var next = level.SelectMany(t => t.children).Where(t => !t.destroyed).ToList();
                var hit = next.FirstOrDefault(t => t.name == name);
                if (hit != null) return hit;
                level = next;
            }
            return null;
        }

        internal static bool CanAdd(Type t) =>
            typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !typeof(Transform).IsAssignableFrom(t);

        internal static Type FindType(string name)
        {
            lock (types)
            {
                if (types.TryGetValue(name, out var t)) return t;
                t = AppDomain.CurrentDomain.GetAssemblies()
                    .Select(a => { try { return a.GetType(name); } catch { return null; } })
                    .FirstOrDefault(x => x != null && typeof(Component).IsAssignableFrom(x));
                if (t != null) types[name] = t;
                return t;
            }
        }

        /// <summary>Fills the component's null object fields and empty object lists, as the asset would have.</summary>
        internal static void Fill(Component c)
        {
            GameObject go = c.gameObject;
            if (go.isAsset || c.GetType().Assembly == typeof(Object).Assembly) return;
            var counts = go.RootCounts();
            foreach (var f in Object.SerializedFields(c.GetType()))
            {
                Type ft = f.FieldType;
                object value = f.GetValue(c);
                string key = c.GetType().Name + "." + f.Name;
                if (counts != null && counts.TryGetValue(key, out var spec) && spec.Type != Newtonsoft.Json.Linq.JTokenType.Integer && !(value is Object))
                {
                    // A string for an object field is the path of what it refers to: an object of the asset itself, a
                    // scene object or a prefab (a clone keeps the reference Instantiate mapped into the copy).
                    f.SetValue(c, spec.Type == Newtonsoft.Json.Linq.JTokenType.String && typeof(Object).IsAssignableFrom(ft)
                        ? Reference((string)spec, ft, AssetRoot(go)) : spec.ToObject(ft));
                    continue;
                }
                if (value == null && !typeof(Object).IsAssignableFrom(ft))
                {
                    // The serializer never leaves a serialized field null (a System.Object field is not serialized).
                    if (ft == typeof(string)) value = "";
                    else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (!ft.IsAbstract && ft != typeof(object) && (ft.IsSerializable || typeof(Events.UnityEventBase).IsAssignableFrom(ft) || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                             && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                        value = Activator.CreateInstance(ft, true);
                    f.SetValue(c, value);
                }
                if (go.placeholderDepth >= MaxDepth) continue;
                if (typeof(Object).IsAssignableFrom(ft) && value == null && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)))
                {
                    f.SetValue(c, Make(go.transform, f.Name, ft));
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) || ft.IsArray)
                {
                    Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                    if (!(et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et))) continue;
                    int n = counts != null && counts.TryGetValue(key, out var cnt) ? (int)cnt : 0;
                    var list = value as IList;
                    if (list != null && list.Count > 0 || n == 0) continue;
                    var items = new List<object>();
                    for (int i = 0; i < n; i++) items.Add(Make(go.transform, f.Name + i, et));
                    if (ft.IsArray)
                    {
                        var arr = Array.CreateInstance(et, n);
                        for (int i = 0; i < n; i++) arr.SetValue(items[i], i);
                        f.SetValue(c, arr);
                    }
                    else
                    {
                        list = list ?? (IList)Activator.CreateInstance(ft);
                        foreach (var item in items) list.Add(item);
                        f.SetValue(c, list);
                    }
                }
            }
        }

        /// <summary>The object at <paramref name="path"/> inside the asset itself, else the scene object, else the prefab at that path under Resources.</summary>
        static object Reference(string path, Type t, Transform asset)
        {
            foreach (var part in path.Split('/')) asset = asset?.children.FirstOrDefault(c => c.name == part && !c.destroyed);
            GameObject go = asset?.gameObject ?? GameObject.Find(path) ?? Resources.Load<GameObject>(path);
            return go == null || t == typeof(GameObject) ? go : (object)go.GetComponent(t);
        }

        /// <summary>The root of the asset whose data the object reads.</summary>
        static Transform AssetRoot(GameObject go)
        {
            Transform t = go.transform;
            while (t.gameObject.counts == null) t = t.parent;
            return t;
        }

        static object Make(Transform parent, string name, Type t)
        {
            Transform child = Descendant(parent, name) ?? Child(parent, name);
            if (t == typeof(GameObject)) return child.gameObject;
            if (typeof(Transform).IsAssignableFrom(t)) return child;
            return CanAdd(t) ? child.gameObject.GetComponent(t) : null;
        }
    }
}
