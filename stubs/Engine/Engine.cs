// Stand-in for the Unity player loop: the driver the host and tests use (scenes, frames, life cycle, coroutines, Instantiate), not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        public static bool Echo = true;
        public static List<string> Output = new List<string>();
        public static string DataRoot = AppContext.BaseDirectory;
        public static bool QuitRequested { get; internal set; }
        public static string ActiveScene { get; private set; } = "";

        static readonly object printLock = new object();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> updaters = new List<Component>();
        static readonly List<Component> startQueue = new List<Component>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> toDestroy = new List<(Object, double)>();
        static readonly List<GameObject> built = new List<GameObject>();
        static string pendingScene;
        static bool building, beforeFixedPass, firstFrame = true;

        public static void Print(string line)
        {
            lock (printLock)
            {
                Output.Add(line);
                if (Echo) Console.WriteLine(line);
            }
        }

        public static void Reset(string persistentDataPath)
        {
            // Old objects are dropped without callbacks: no game code of the old world runs in the new one.
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.comps) c.destroyed = true;
            }
            foreach (var r in routines) r.done = true;
            objects.Clear(); updaters.Clear(); startQueue.Clear(); routines.Clear();
            toDestroy.Clear(); built.Clear(); scenes.Clear();
            pendingScene = null; building = false; beforeFixedPass = false; firstFrame = true;
            ActiveScene = ""; QuitRequested = false;
            mainThreadId = Environment.CurrentManagedThreadId;
            lock (printLock) Output.Clear();
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            Application.Reset();
            Time.Reset();
            Input.Reset();
            // The screen is always 720 by 1280 after a reset; in Unity these sizes come from the
            // device or window.
            Screen.width = 720; Screen.height = 1280;
            // The random generator is seeded with 0 on every reset, so runs repeat, whereas Unity
            // seeds it from a different value each run.
            Random.InitState(0);
            Resources.Reset();
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void LoadScene(string name) => LoadSceneNow(name);
        internal static void RequestScene(string name) => pendingScene = name;

        public static void MakePrefab(GameObject go)
        {
            MarkPrefab(go.tf);
            go.dontDestroy = false;
            Refresh(go);
        }
        static void MarkPrefab(Transform t)
        {
            t.go.prefab = true;
            foreach (var ch in t.children) MarkPrefab(ch);
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / 0.02 - 1e-6);
            for (int i = 0; i < n; i++) Step();
        }

        // Unity's main-thread SynchronizationContext: work posted to it (a continuation scheduled with
        // TaskScheduler.FromCurrentSynchronizationContext) runs on the frame loop after Update. A plain
        // ContinueWith runs on a worker thread, as in Unity.
        sealed class MainThread : System.Threading.SynchronizationContext
        {
            readonly List<(System.Threading.SendOrPostCallback, object)> queue = new List<(System.Threading.SendOrPostCallback, object)>();
            public override void Post(System.Threading.SendOrPostCallback d, object state) { lock (queue) queue.Add((d, state)); }
            public void RunPending()
            {
                (System.Threading.SendOrPostCallback d, object state)[] due;
                lock (queue) { due = queue.ToArray(); queue.Clear(); }
                foreach (var (d, state) in due) d(state);
            }
        }
        static readonly MainThread mainThread = new MainThread();
        internal static int mainThreadId;

        public static void Step()
        {
            var outer = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(mainThread);
            try { Frame(); }
            finally { System.Threading.SynchronizationContext.SetSynchronizationContext(outer); }
        }

        static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            beforeFixedPass = true;
            RunStarts();
            if (firstFrame) { firstFrame = false; SendAll(c => c.cb.Pause, new object[] { false }); }
            // FixedUpdate runs exactly once per frame here, whereas Unity runs it zero or more
            // times per frame depending on the time that has passed.
            RunPhase(c => c.cb.FixedUpdate);
            beforeFixedPass = false;
            try { Physics2D.Simulate(Time.fixedDeltaTime); } catch (Exception e) { Debug.LogException(e); }
            RunRoutines(true);
            RunStarts();
            RunPhase(c => c.cb.Update);
            mainThread.RunPending();
            RunRoutines(false);
            RunPhase(c => c.cb.LateUpdate);
            RunPhase(c => c.cb.OnGUI);
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            FlushDestroys();
            if (pendingScene is not null)
            {
                var s = pendingScene;
                pendingScene = null;
                LoadSceneNow(s);
            }
            Input.EndFrame();
            objects.RemoveAll(g => g.destroyed);
            updaters.RemoveAll(c => c.destroyed);
        }

        static void FlushDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = new List<Object>();
                for (int i = toDestroy.Count - 1; i >= 0; i--)
                    if (toDestroy[i].at <= Time.timeD + 1e-6) { due.Add(toDestroy[i].obj); toDestroy.RemoveAt(i); }
                if (due.Count == 0) break;
                for (int i = due.Count - 1; i >= 0; i--) DestroyNow(due[i]);
            }
        }

        public static void Pause(bool paused) => SendAll(c => c.cb.Pause, new object[] { paused });
        internal static void Quit()
        {
            SendAll(c => c.cb.Quit, null);
            QuitRequested = true;
        }

        static void SendAll(Func<Component, MethodInfo> pick, object[] args)
        {
            foreach (var g in LiveObjects())
                foreach (var c in g.comps.ToArray())
                    if (!c.destroyed && c.enabledSent && pick(c) is MethodInfo m) Call(c, m, args);
        }

        static void LoadSceneNow(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.tf.parentT is null && !g.dontDestroy && !g.prefab) DestroyNow(g);
            ActiveScene = name;
            building = true;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building = false; }
            var made = built.ToArray();
            built.Clear();
            foreach (var g in made) g.pending = false;
            foreach (var g in made) RefreshOwn(g);
            FlushDestroys();   // what the new scene's Awakes destroyed goes before any Start, as in Unity
        }

        // ---------- registry ----------
        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building) { go.pending = true; built.Add(go); }
        }

        internal static List<GameObject> LiveObjects()
        {
            var live = new List<GameObject>();
            foreach (var g in objects) if (g.Live) live.Add(g);
            return live;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var g in LiveObjects())
            {
                if (type.IsInstanceOfType(g)) { yield return g; continue; }
                foreach (var c in g.comps)
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---------- life cycle ----------
        internal sealed class Callbacks
        {
            public MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, Pause, Quit;
        }
        static readonly Dictionary<Type, Callbacks> cbCache = new Dictionary<Type, Callbacks>();
        static readonly Type[] boolArg = { typeof(bool) };

        static Callbacks CB(Component c)
        {
            if (c.cb is not null) return c.cb;
            var t = c.GetType();
            if (!cbCache.TryGetValue(t, out var cb))
            {
                cb = new Callbacks
                {
                    Awake = Method(t, "Awake", Type.EmptyTypes), OnEnable = Method(t, "OnEnable", Type.EmptyTypes),
                    Start = Method(t, "Start", Type.EmptyTypes), FixedUpdate = Method(t, "FixedUpdate", Type.EmptyTypes),
                    Update = Method(t, "Update", Type.EmptyTypes), LateUpdate = Method(t, "LateUpdate", Type.EmptyTypes),
                    OnGUI = Method(t, "OnGUI", Type.EmptyTypes), OnDisable = Method(t, "OnDisable", Type.EmptyTypes),
                    OnDestroy = Method(t, "OnDestroy", Type.EmptyTypes), Pause = Method(t, "OnApplicationPause", boolArg),
                    Quit = Method(t, "OnApplicationQuit", Type.EmptyTypes),
                };
                cbCache[t] = cb;
            }
            return c.cb = cb;
        }

        static MethodInfo Method(Type t, string name, Type[] args)
        {
            for (var k = t; k is not null && k != typeof(Component) && k != typeof(Object); k = k.BaseType)
            {
                var m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, args, null);
                if (m is not null) return m;
            }
            return null;
        }

        internal static object Call(Component c, MethodInfo m, object[] args = null)
        {
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, c); }
            catch (Exception e) { Debug.LogException(e, c); }
            return null;
        }

        // Brings every component of go and its children in line with whether the object is live.
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed) return;
            RefreshOwn(go);
            foreach (var ch in go.tf.children.ToArray()) Refresh(ch.go);
        }
        static void RefreshOwn(GameObject go)
        {
            foreach (var c in go.comps.ToArray()) RefreshComp(c);
        }

        internal static void RefreshComp(Component c)
        {
            var go = c.go;
            if (c.destroyed || go.dying) return;
            var cb = CB(c);
            if (!go.Live)
            {
                if (c.enabledSent) { c.enabledSent = false; if (cb.OnDisable is not null) Call(c, cb.OnDisable); }
                if (c is MonoBehaviour mb && mb.routines.Count > 0) StopAll(mb);
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                if (cb.FixedUpdate is not null || cb.Update is not null || cb.LateUpdate is not null || cb.OnGUI is not null) updaters.Add(c);
                if (cb.Awake is not null) Call(c, cb.Awake);
                if (c.destroyed || go.dying || !go.Live) return;
            }
            bool want = c is not Behaviour b || b.isEnabled;
            if (want && !c.enabledSent)
            {
                c.enabledSent = true;
                if (!c.started && !c.startQueued) { c.startQueued = true; startQueue.Add(c); }
                if (cb.OnEnable is not null) Call(c, cb.OnEnable);
            }
            else if (!want && c.enabledSent)
            {
                c.enabledSent = false;
                if (cb.OnDisable is not null) Call(c, cb.OnDisable);
            }
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var list = startQueue.ToArray();
                startQueue.Clear();
                foreach (var c in list)
                {
                    c.startQueued = false;
                    if (c.destroyed || c.started || !c.enabledSent) continue;
                    c.started = true;
                    if (c.cb.Start is MethodInfo m && Call(c, m) is IEnumerator e && c is MonoBehaviour mb && c.go.Live)
                        StartRoutine(mb, e);
                }
            }
        }

        static void RunPhase(Func<Component, MethodInfo> pick)
        {
            int n = updaters.Count;
            for (int i = 0; i < n; i++)
            {
                var c = updaters[i];
                if (c.destroyed || !c.started || !c.enabledSent) continue;
                if (pick(c) is MethodInfo m) Call(c, m);
            }
        }

        // ---------- destroy ----------
        internal static void DestroyLater(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            toDestroy.Add((obj, Time.timeD + Math.Max(0f, t)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                if (g.dying) return;
                var all = new List<GameObject>();
                Subtree(g.tf, all);
                foreach (var x in all) x.dying = true;
                foreach (var x in all)
                    foreach (var c in x.comps.ToArray())
                    {
                        if (c.destroyed) continue;
                        if (c.enabledSent) { c.enabledSent = false; if (CB(c).OnDisable is MethodInfo m) Call(c, m); }
                        if (c is MonoBehaviour mb) StopAll(mb);
                    }
                foreach (var x in all)
                    foreach (var c in x.comps.ToArray())
                        if (!c.destroyed && c.awoken && CB(c).OnDestroy is MethodInfo m) Call(c, m);
                g.tf.parentT?.children.Remove(g.tf);
                g.tf.parentT = null;
                foreach (var x in all)
                {
                    x.destroyed = true;
                    foreach (var c in x.comps) c.destroyed = true;
                }
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                var cb = CB(c);
                if (c.enabledSent) { c.enabledSent = false; if (cb.OnDisable is not null) Call(c, cb.OnDisable); }
                if (c is MonoBehaviour mb) StopAll(mb);
                if (c.awoken && cb.OnDestroy is not null) Call(c, cb.OnDestroy);
                c.destroyed = true;
                c.go.comps.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Subtree(Transform t, List<GameObject> into)
        {
            into.Add(t.go);
            foreach (var ch in t.children) Subtree(ch, into);
        }

        // ---------- coroutines ----------
        internal const int WaitNext = 0, WaitSeconds = 1, WaitFixed = 2, WaitRoutine = 3;

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e)
        {
            var r = new Coroutine { owner = owner, e = e };
            owner.routines.Add(r);
            routines.Add(r);
            Advance(r);
            return r;
        }

        internal static void StopRoutine(Coroutine r)
        {
            if (r.done) return;
            r.done = true;
            r.owner.routines.Remove(r);
        }
        static void StopAll(MonoBehaviour mb)
        {
            foreach (var r in mb.routines.ToArray()) StopRoutine(r);
        }

        static void Advance(Coroutine r)
        {
            bool more;
            try { more = r.e.MoveNext(); }
            catch (Exception ex) { Debug.LogException(ex, r.owner); more = false; }
            if (r.done) return;
            if (!more)
            {
                StopRoutine(r);
                // A coroutine waiting on this one goes on at once, as in Unity.
                if (r.waiter is Coroutine w && !w.done && w.waitFor == r) Advance(w);
                return;
            }
            int f = Time.frameCount;
            r.waitFor = null;
            r.kind = WaitNext;
            r.resumeFrame = f + 1;
            switch (r.e.Current)
            {
                case WaitForSeconds ws:
                    r.kind = WaitSeconds;
                    r.until = Time.timeD + ws.seconds;
                    break;
                case WaitForFixedUpdate:
                    r.kind = WaitFixed;
                    if (beforeFixedPass) r.resumeFrame = f;
                    break;
                case Coroutine c:
                    if (!c.done) { r.kind = WaitRoutine; r.waitFor = c; c.waiter = r; }
                    break;
                case IEnumerator inner:
                    var child = StartRoutine(r.owner, inner);
                    if (!child.done) { r.kind = WaitRoutine; r.waitFor = child; child.waiter = r; }
                    break;
            }
        }

        static void RunRoutines(bool fixedPass)
        {
            int n = routines.Count, f = Time.frameCount;
            for (int i = 0; i < n; i++)
            {
                var r = routines[i];
                if (r.done || f < r.resumeFrame) continue;
                if (r.owner.destroyed || !r.owner.go.Live) { StopRoutine(r); continue; }
                bool ready = fixedPass ? r.kind == WaitFixed : r.kind switch
                {
                    WaitNext => true,
                    WaitSeconds => Time.timeD + 1e-6 >= r.until,
                    _ => false,
                };
                if (ready) Advance(r);
            }
            routines.RemoveAll(r => r.done);
        }

        // ---------- SendMessage ----------
        static readonly Dictionary<(Type, string, bool), MethodInfo> msgCache = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static void SendMessage(GameObject go, string name, object value, bool hasArg)
        {
            if (go.destroyed || !go.Live) return;
            foreach (var c in go.comps.ToArray())
            {
                if (c.destroyed) continue;
                var key = (c.GetType(), name, hasArg);
                if (!msgCache.TryGetValue(key, out var m))
                {
                    for (var k = key.Item1; m is null && k is not null && k != typeof(Object); k = k.BaseType)
                        foreach (var x in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (x.Name == name && (x.GetParameters().Length == 0 || (hasArg && x.GetParameters().Length == 1)))
                            {
                                if (m is null || x.GetParameters().Length == 1) m = x;
                            }
                    msgCache[key] = m;
                }
                // A component with no matching method is skipped silently, whereas Unity's
                // SendMessage by default logs an error when no component receives the message.
                if (m is null) continue;
                Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
        }

        // ---------- Instantiate ----------
        static readonly Assembly stubs = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.go;
            if (src is null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var root = Make(src, map, pairs);
            root.name = src.name + "(Clone)";
            foreach (var (s, d) in pairs) CopyFields(s, d, map);

            var rt = root.tf;
            Vector3 wp = src.tf.position, ws = src.tf.lossyScale;
            Quaternion wr = src.tf.rotation;
            if (parent is not null) { rt.parentT = parent; parent.children.Add(rt); }
            if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
            else if (parent is null || worldStays)
            {
                rt.rotation = wr;
                rt.position = wp;
                var ps = parent is null ? Vector3.one : parent.lossyScale;
                rt.localScale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
            }
            if (!building) Refresh(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject Make(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name, src.tf is RectTransform);
            g.active = src.active;
            g.tag = src.tag;
            g.layer = src.layer;
            g.tf.CopyLocal(src.tf);
            map[src] = g;
            map[src.tf] = g.tf;
            foreach (var c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(d);
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (var ch in src.tf.children)
            {
                var cg = Make(ch.go, map, pairs);
                cg.tf.parentT = g.tf;
                g.tf.children.Add(cg.tf);
            }
            return g;
        }

        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static void CopyFields(Component s, Component d, Dictionary<object, object> map)
        {
            if (s is Behaviour bs) ((Behaviour)d).isEnabled = bs.isEnabled;
            for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                CopyDeclared(t, s, d, map, 0);
        }

        static void CopyDeclared(Type t, object s, object d, Dictionary<object, object> map, int depth)
        {
            bool stub = t.Assembly == stubs;
            foreach (var f in t.GetFields(InstanceFields))
            {
                // Every UnityEvent field on the clone starts as a new, empty event, so listeners
                // set in the Inspector are lost, whereas Unity's Instantiate copies persistent
                // listeners.
                if (IsUnityEvent(f.FieldType)) { f.SetValue(d, Activator.CreateInstance(f.FieldType)); continue; }
                if (!stub && !Serialized(f)) continue;
                f.SetValue(d, Map(f.GetValue(s), map, depth));
            }
        }

        // What Unity would serialize on the game's own types: public or [SerializeField], not [NonSerialized].
        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() is null) return false;
            var ft = f.FieldType;
            if (typeof(Delegate).IsAssignableFrom(ft)) return false;
            return !ft.IsGenericType || ft.GetGenericTypeDefinition() == typeof(List<>);
        }

        static bool IsUnityEvent(Type t)
        {
            for (; t is not null; t = t.BaseType)
                if (t.Namespace == "UnityEngine.Events" && t.Name.StartsWith("UnityEvent")) return true;
            return false;
        }

        static object Map(object v, Dictionary<object, object> map, int depth)
        {
            if (v is null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array a)
            {
                // Arrays of two or more dimensions are cloned here, whereas Unity does not
                // serialize them, so there the clone's field keeps its initial value.
                if (a.Rank != 1) return a.Clone();
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Map(a.GetValue(i), map, depth), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(Map(e, map, depth));
                return nl;
            }
            if (v is IDictionary dict && t.IsGenericType)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) nd[e.Key] = Map(e.Value, map, depth);
                return nd;
            }
            // The game's own [Serializable] classes are copied by value, as Unity's serializer does.
            if (!t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != stubs && t.Assembly != typeof(object).Assembly && depth < 8)
            {
                object n;
                try { n = Activator.CreateInstance(t, true); } catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(t); }
                for (var k = t; k is not null && k != typeof(object); k = k.BaseType) CopyDeclared(k, v, n, map, depth + 1);
                return n;
            }
            // A game-type class that is not [Serializable] is shared by reference between original
            // and clone, whereas Unity does not serialize such a field, so its clone keeps the
            // field's initial value.
            return v;
        }
    }
}
