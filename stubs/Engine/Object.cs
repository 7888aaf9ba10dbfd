// Stand-in for UnityEngine (engine object model: Object, GameObject, Component, Behaviour, MonoBehaviour), not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal int instanceId = --lastId;
        internal bool destroyed;
        string objName = "";

        public string name
        {
            get => this is Component c && c.go is not null ? c.go.objName : objName;
            set { if (this is Component c && c.go is not null) c.go.objName = value; else objName = value; }
        }

        public int GetInstanceID() => instanceId;
        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o is null && destroyed);
        public override int GetHashCode() => instanceId;

        public static void Destroy(Object obj) => Engine.DestroyLater(obj, 0f);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.go;
            // Unity only honours DontDestroyOnLoad for root objects and only warns for a child.
            // This stub instead marks the child's whole root hierarchy as kept.
            if (!IsNull(go)) go.tf.root.go.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Engine.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.Clone(original, null, true, position, rotation);

        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.instanceId = --lastId; return o; }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Engine.FindAll(type)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var g in Engine.LiveObjects())
            {
                if (g is T tg) { list.Add(tg); continue; }
                foreach (var c in g.comps) if (c is T t && !c.destroyed) list.Add(t);
            }
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tf;
        internal bool active = true, dontDestroy, prefab, pending, dying;
        string tagName = "Untagged";

        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components)
            : this(name, Array.Exists(components, t => typeof(RectTransform).IsAssignableFrom(t)))
        {
            foreach (var t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            tf = rect ? new RectTransform() : new Transform();
            tf.go = this;
            comps.Add(tf);
            Engine.Register(this);
        }

        public Transform transform => tf;
        public GameObject gameObject => this;
        /// <summary>
        /// Unity throws when a tag is assigned that has not been defined in the project. This stub
        /// stores any string, so a misspelled tag fails silently.
        /// </summary>
        public string tag { get => tagName; set => tagName = value; }
        /// <summary>
        /// Unity only accepts layers 0 to 31 and logs an error otherwise. This stub stores any int
        /// unchecked.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => active;
        // Only the hierarchy's own flags; prefabs and objects still being built get no callbacks (see Live).
        public bool activeInHierarchy => active && (tf.parentT is null || tf.parentT.go.activeInHierarchy);
        internal bool Live => !destroyed && !dying && !prefab && !pending && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (destroyed) return null;
            // Unity's RequireComponent can name up to three types (m_Type0, m_Type1, m_Type2) and
            // adds each one. This stub reads only m_Type0, so the second and third required types
            // are never added.
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0 })
                {
                    if (req is null) continue;
                    if (req == typeof(RectTransform)) UseRectTransform();
                    else if (GetComponent(req) is null) AddComponent(req);
                }
            if (type == typeof(RectTransform)) { UseRectTransform(); return tf; }
            if (IsUI(type)) UseRectTransform();
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.RefreshComp(c);
            return c;
        }

        // UI components (UnityEngine.UI's, and Canvas) live on a RectTransform.
        static bool IsUI(Type t)
        {
            for (; t is not null; t = t.BaseType)
                if (t.Namespace == "UnityEngine.UI" || t.FullName == "UnityEngine.Canvas") return true;
            return false;
        }

        internal void Attach(Component c) { c.go = this; comps.Add(c); }

        // Swaps a plain Transform for a RectTransform with the same parent, children and local values.
        internal void UseRectTransform()
        {
            if (tf is RectTransform) return;
            var old = tf;
            var rt = new RectTransform { go = this };
            rt.CopyLocal(old);
            rt.parentT = old.parentT;
            rt.children.AddRange(old.children);
            foreach (var ch in rt.children) ch.parentT = rt;
            if (old.parentT is not null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            comps[comps.IndexOf(old)] = rt;
            tf = rt;
            old.destroyed = true;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(tf, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, List<T> list, bool inactive)
        {
            if (!inactive && !t.go.activeInHierarchy) return;
            foreach (var c in t.go.comps) if (!c.destroyed && c is T x) list.Add(x);
            foreach (var ch in t.children) Collect(ch, list, inactive);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = tf; t is not null; t = t.parentT)
                if (t.go.activeInHierarchy)
                    foreach (var c in t.go.comps) if (!c.destroyed && c is T x) return x;
            return default;
        }

        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, true);

        public static GameObject Find(string name)
        {
            // Unity's GameObject.Find treats a name containing '/' as a hierarchy path. This stub
            // compares the whole string with each live object's own name, so a path like
            // "Parent/Child" matches only an object literally named that.
            foreach (var g in Engine.LiveObjects()) if (g.name == name) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var g in Engine.LiveObjects()) if (g.tagName == tag) list.Add(g);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, enabledSent, started, startQueued;
        internal Engine.Callbacks cb;

        public GameObject gameObject => go;
        public Transform transform => go.tf;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set { if (isEnabled == value) return; isEnabled = value; if (go is not null) Engine.RefreshComp(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine is null) return null;
            if (go is null || !go.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartRoutine(this, routine);
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine is not null && routine.owner == this) Engine.StopRoutine(routine);
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var r in routines.ToArray()) if (ReferenceEquals(r.e, routine)) Engine.StopRoutine(r);
        }
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator e;
        internal bool done;
        internal int kind;          // Engine.WaitNext / WaitSeconds / WaitFixed / WaitRoutine
        internal int resumeFrame;
        internal double until;
        internal Coroutine waitFor, waiter;   // waitFor resumes this one when it ends (not when stopped)
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
}
