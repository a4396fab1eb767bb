// Stand-in for the Unity player's frame loop (not a Unity API: the host and the tests drive it).
// One thread runs everything: Start, queued callbacks (network answers), Update, coroutines, animators and tweens (Tick),
// LateUpdate, end-of-frame coroutines, destruction and scene loading, in Unity's order. It also holds
// the loaded objects, the scene builders that the host registers, Instantiate's deep copy and the
// settings GAME_SERVER (where requests to the game's *.example hosts go) and GAME_DATA (the data folder).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the live scene in static lists that every method here shares: root objects,
    /// behaviours, coroutines and timed destructions. The building counter holds back messages:
    /// while it is above zero, added behaviours are only registered, and Awake and OnEnable come
    /// from Wake once the outermost Build or Clone returns. Each Step first waits for tracked tasks
    /// and calls Start only on behaviours already awoken; a scene queued by LoadScene loads at the
    /// very end of the frame, after timed destructions. A coroutine keeps a stack of nested
    /// enumerators and the object it last yielded, which RunCoroutines tests each frame before
    /// resuming it. Clone copies the whole tree first, mapping each original object to its copy, so
    /// that copied fields pointing inside the original can then be pointed at the copies.
    /// </summary>
    public static class Engine
    {
        static List<GameObject> roots = new List<GameObject>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static List<Task> tracked = new List<Task>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static int building;
        static string pendingScene;
        internal static AsyncOperation pendingLoad;
        internal static string activeScene = "";

        /// <summary>Called once a frame after Update and coroutines, before LateUpdate.</summary>
        public static event Action Tick;
        /// <summary>Every line that Debug and Application.OpenURL printed, and every exception the loop caught.</summary>
        public static List<string> Output = new List<string>();
        public static List<Exception> Exceptions = new List<Exception>();
        public static bool Echo = true;
        public static string DataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
        public static string ServerUrl = Environment.GetEnvironmentVariable("GAME_SERVER");

        public static void Reset()
        {
            foreach (var r in roots.ToArray()) DestroyNow(r, false);
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); toDestroy.Clear(); tracked.Clear(); scenes.Clear();
            posted = new ConcurrentQueue<Action>();
            Tick = null; building = 0; pendingScene = null; pendingLoad = null; activeScene = "";
            Output.Clear(); Exceptions.Clear();
            Time.Reset(); Input.Reset(); Animator.all.Clear(); Resources.prefabs.Clear(); PlayerPrefs.Reload();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        /// <summary>Runs a builder with messages held back, then wakes what it made (Awake, OnEnable; Start before the next Update).</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); } finally { building--; }
            if (building == 0) foreach (var r in roots.ToArray()) Wake(r);
        }
        /// <summary>Makes an object a prefab: out of the scene, never messaged, copied by Instantiate.</summary>
        public static GameObject MakeAsset(GameObject go)
        {
            roots.Remove(go);
            go.asset = true;
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true)) behaviours.Remove(mb);
            return go;
        }

        /// <summary>A press at a screen point: held from the next frame on, GetMouseButtonDown true in that frame.</summary>
        public static void MouseDown(Vector2 screenPoint) => Input.Press(screenPoint);
        public static void MouseUp() => Input.Release();
        public static void MouseMove(Vector2 screenPoint) => Input.mousePosition = screenPoint;

        public static void Post(Action a) => posted.Enqueue(a);
        public static void Track(Task t) { lock (tracked) tracked.Add(t); }

        /// <summary>Where a request goes: the game's *.example hosts to GAME_SERVER; nothing else is contacted.</summary>
        public static Uri ResolveUrl(Uri u)
        {
            var b = string.IsNullOrEmpty(ServerUrl) ? null : new Uri(ServerUrl);
            if (b == null || !u.Host.EndsWith(".example"))
                return b != null && u.Authority == b.Authority ? u : throw new InvalidOperationException("not contacted: " + u.Host);
            return new UriBuilder(b.Scheme, b.Host, b.Port, u.AbsolutePath) { Query = u.Query.TrimStart('?') }.Uri;
        }

        // ---- the frame loop ----
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            for (float t = 0; t < seconds - dt / 2; t += dt) Step(dt);
        }
        public static bool RunUntil(Func<bool> done, float maxSeconds, float dt = 1f / 30f)
        {
            for (float t = 0; t < maxSeconds; t += dt) { if (done()) return true; Step(dt); }
            return done();
        }

        public static void Step(float dt = 1f / 30f)
        {
            Task[] waiting;
            lock (tracked) { waiting = tracked.ToArray(); tracked.Clear(); }
            // Each frame blocks until every tracked task has finished, and the exceptions they
            // threw are dropped here; Unity's player loop never waits for background tasks.
            try { Task.WaitAll(waiting); } catch (AggregateException) { }

            Time.Advance(dt);
            Input.BeginFrame();
            foreach (var mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && Live(mb) && mb.enabled && mb.gameObject.activeInHierarchy) { mb.started = true; Message(mb, "Start"); }
            // Answers from the network and the plug-ins arrive as their dispatchers' Update does: after Start.
            while (posted.TryDequeue(out Action a)) Guard(a);
            foreach (var mb in behaviours.ToArray())
                if (mb.started && Live(mb) && mb.enabled && mb.gameObject.activeInHierarchy) { Look(mb); if (mb.updateCall != null) Guard(mb.updateCall); }
            RunCoroutines(false);
            if (pendingLoad != null) pendingLoad.Advance();
            foreach (var an in Animator.all.ToArray()) an.Advance();
            if (Tick != null) foreach (Action t in Tick.GetInvocationList()) Guard(t);
            foreach (var mb in behaviours.ToArray())
                if (mb.started && Live(mb) && mb.enabled && mb.gameObject.activeInHierarchy && mb.lateUpdateCall != null) Guard(mb.lateUpdateCall);
            RunCoroutines(true);
            foreach (var d in toDestroy.ToArray())
                if (d.Value <= Time.time) { toDestroy.Remove(d); DestroyNow(d.Key); }
            Input.EndFrame();
            if (pendingScene != null)
            {
                string s = pendingScene; pendingScene = null;
                LoadNow(s);
                if (pendingLoad != null && pendingLoad.scene == s) { pendingLoad.progress = 1; pendingLoad.isDone = true; pendingLoad = null; }
            }
        }

        static bool Live(Component c) => !c.destroyed && !c.go.destroyed;
        static void Look(MonoBehaviour mb)
        {
            if (mb.callsLooked) return;
            mb.callsLooked = true;
            var u = FindMethod(mb.GetType(), "Update", 0);
            if (u != null && u.ReturnType == typeof(void)) mb.updateCall = (Action)Delegate.CreateDelegate(typeof(Action), mb, u);
            var l = FindMethod(mb.GetType(), "LateUpdate", 0);
            if (l != null && l.ReturnType == typeof(void)) mb.lateUpdateCall = (Action)Delegate.CreateDelegate(typeof(Action), mb, l);
        }

        public static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }
        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Print("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
        internal static void Print(string line)
        {
            Output.Add(line);
            if (Echo) Console.Error.WriteLine(line);
        }

        // ---- messages ----
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                if (m != null) break;
            }
            return methods[(type, name, args)] = m;
        }
        static void Message(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return;
            Guard(() =>
            {
                object r = m.Invoke(mb, null);
                // Any message found here that returns an IEnumerator starts as a coroutine, Awake
                // included, while Unity runs Start this way but not Awake.
                if (r is IEnumerator e) StartCoroutine(mb, e, null);
            });
        }

        internal static void Created(GameObject go) => roots.Add(go);
        internal static void AddRoot(GameObject go) { if (!go.asset && !go.destroyed && !roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => roots.Remove(go);
        public static IEnumerable<GameObject> Roots() => roots.Where(r => !r.destroyed).ToArray();
        internal static IEnumerable<GameObject> LiveObjects()
        {
            var list = new List<GameObject>();
            foreach (var r in roots.ToArray()) AddTree(r.transform, list);
            return list;
        }
        static void AddTree(Transform t, List<GameObject> list) { if (t.go.destroyed) return; list.Add(t.go); foreach (var c in t.children.ToArray()) AddTree(c, list); }
        static bool IsLive(GameObject go) => !go.destroyed && !go.transform.root.go.asset;

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb) || !IsLive(c.go)) return;
            behaviours.Add(mb);
            if (building == 0 && c.go.activeInHierarchy) Awaken(mb);
        }
        static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
            if (!mb.destroyed && mb.enabled && mb.go.activeInHierarchy && !mb.onEnableCalled) { mb.onEnableCalled = true; Message(mb, "OnEnable"); }
        }
        static void Wake(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy || !IsLive(go)) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Awaken(mb);
            foreach (var ch in go.transform.children.ToArray()) Wake(ch.go);
        }
        static void Sleep(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, x => true);
                    if (mb.onEnableCalled) { mb.onEnableCalled = false; Message(mb, "OnDisable"); }
                }
            foreach (var ch in go.transform.children.ToArray()) if (ch.go.activeSelf) Sleep(ch.go);
        }
        internal static void ActiveChanged(GameObject go)
        {
            if (building > 0 || !IsLive(go)) return;
            if (go.activeInHierarchy) Wake(go); else Sleep(go);
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || building > 0 || !IsLive(b.go) || !b.go.activeInHierarchy) return;
            if (mb.enabled) Awaken(mb);
            else if (mb.onEnableCalled) { mb.onEnableCalled = false; Message(mb, "OnDisable"); }
        }

        // ---- destruction ----
        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        internal static void DestroyNow(Object obj) => DestroyNow(obj, true);
        static void DestroyNow(Object obj, bool messages)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (messages && go.activeInHierarchy && IsLive(go)) Sleep(go);
                go.transform.SetParentQuiet(null);
                roots.Remove(go);
                Kill(go, messages);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, x => true);
                    if (messages && mb.onEnableCalled) { mb.onEnableCalled = false; Message(mb, "OnDisable"); }
                    if (messages && mb.awoken) Message(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }
        static void Kill(GameObject go, bool messages)
        {
            foreach (var ch in go.transform.children.ToArray()) Kill(ch.go, messages);
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, x => true);
                    if (messages && mb.awoken) Message(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
        }

        // ---- scenes ----
        internal static void LoadScene(string name) { pendingScene = name; }
        internal static void LoadNow(string name)
        {
            if (!scenes.TryGetValue(name, out Action build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder registered"); return; }
            foreach (var r in roots.ToArray()) if (!r.keep) DestroyNow(r);
            activeScene = name;
            Build(build);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Resume(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.ToArray()) if (c.owner == (object)owner && which(c)) { c.done = true; coroutines.Remove(c); }
        }
        static void Resume(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved = false;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); Finish(c); return; }
                if (c.done) return;
                if (!moved) { c.stack.Pop(); if (c.stack.Count == 0) { Finish(c); return; } continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.waitFrame = Time.frameCount;
                c.waitTime = Time.time;
                return;
            }
        }
        static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                object w = c.wait;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame && c.waitFrame <= Time.frameCount && !(c.waitFrame == Time.frameCount && c.yieldedAtEnd);
                else if (endOfFrame || c.waitFrame >= Time.frameCount) ready = false;
                else if (w is WaitForSeconds s) ready = Time.time >= c.waitTime + s.m_Seconds;
                else if (w is CustomYieldInstruction cy) ready = !cy.keepWaiting;
                else if (w is AsyncOperation op) ready = op.isDone;
                else if (w is Coroutine other) ready = other.done;
                else ready = true;
                if (!ready) continue;
                c.yieldedAtEnd = endOfFrame;
                Resume(c);
            }
        }

        // ---- Instantiate: a deep copy of the serialized fields (public or [SerializeField], of serializable
        // types, as Unity serializes them) with references into the copy pointed at the copies ----
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original is GameObject g) return Clone(g, parent, worldSpace, position, rotation);
            if (original is Component c)
            {
                var copy = Clone(c.go, parent, worldSpace, position, rotation);
                return copy.components[c.go.components.IndexOf(c)];
            }
            // Unity's Instantiate also copies other objects, such as a ScriptableObject; this one
            // throws for anything but a GameObject or a component.
            throw new ArgumentException("Instantiate: only GameObjects and components can be copied here");
        }
        static GameObject Clone(GameObject original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>();
            building++;
            GameObject copy;
            try
            {
                copy = CopyTree(original, map);
                foreach (var pair in map) if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, src.GetType(), map);
                copy.m_name = original.m_name + "(Clone)";
                copy.transform.SetParentQuiet(null);
                if (parent != null) copy.transform.SetParent(parent, worldSpace);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally { building--; }
            if (building == 0) Wake(copy);
            return copy;
        }
        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.m_name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            dst.tag = src.tag; dst.layer = src.layer;
            if (!src.activeSelf) dst.SetActive(false);
            map[src] = dst;
            CopyFields(src.transform, dst.transform, src.transform.GetType(), map);
            map[src.transform] = dst.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = dst;
                dst.components.Add(n);
                map[c] = n;
            }
            foreach (var ch in src.transform.children)
            {
                var cc = CopyTree(ch.go, map);
                cc.transform.SetParentQuiet(dst.transform);
            }
            foreach (var n in dst.components) ComponentAdded(n);
            return dst;
        }

        static readonly object Skip = new object();
        static Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (fi.IsDefined(typeof(NonSerializedAttribute), false) || fi.IsInitOnly || (!fi.IsPublic && !fi.IsDefined(typeof(SerializeField), true))) continue;
                    list.Add(fi);
                }
            return fieldCache[type] = list.ToArray();
        }
        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
        {
            foreach (var fi in Fields(type))
            {
                object v = CopyValue(fi.GetValue(src), map);
                if (v != Skip) fi.SetValue(dst, v);
            }
        }
        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate) return Skip;
            if (t.IsArray)
            {
                var a = (Array)v;
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), map); if (e != Skip) n.SetValue(e, i); }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { object x = CopyValue(e, map); if (x != Skip) n.Add(x); }
                return n;
            }
            bool own = !t.Namespace?.StartsWith("System") ?? true;
            if (own && (t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false)))
            {
                object n = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, t, map);
                return n;
            }
            return t.IsValueType ? v : Skip;
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float waitTime;
        internal bool done, yieldedAtEnd;
    }
}
