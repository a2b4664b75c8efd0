// Stand-in for the Unity engine (not the real thing): the frame runner, lifecycle calls, coroutines, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// The host's entry: it runs frames and plays the parts of the engine that no script reaches.
    public static class Engine
    {
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

        /// Advances Time, then runs Start, Update, coroutines, LateUpdate, end-of-frame coroutines and the Destroy calls due.
        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            SceneManager.RunPendingLoads();
            foreach (var b in behaviours.ToArray())
                if (b.live && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (var b in behaviours.ToArray())
                if (b.live && b.started) Call(b, "Update");
            RunCoroutines(false);
            foreach (var b in behaviours.ToArray())
                if (b.live && b.started) Call(b, "LateUpdate");
            RunCoroutines(true);
            foreach (var d in destroys.ToArray())
                if (d.Value <= Time.time) { destroys.Remove(d); DestroyNow(d.Key); }
            Input.EndFrame();
        }

        /// A GameObject that stands for a prefab asset: it and the children put under it run no scripts and are
        /// not found in the scene; Instantiate makes live copies. Parent children before adding their components.
        public static GameObject NewPrefab(string name)
        {
            var prefab = new GameObject(name) { asset = true };
            GameObject.all.Remove(prefab);
            return prefab;
        }

        /// Makes a collider enter the trigger: OnTriggerEnter(other) runs on the trigger object's scripts.
        public static void TriggerEnter(Collider trigger, Collider other)
        {
            // Only the trigger object's scripts are called. In Unity the other collider's scripts
            // also get OnTriggerEnter, with the trigger as the argument. Unity also needs a
            // Rigidbody on one side, which nothing here checks.
            foreach (var b in trigger.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (b.live) Call(b, "OnTriggerEnter", other);
        }

        internal static void Call(Behaviour b, string name, object arg = null)
        {
            var key = Tuple.Create(b.GetType(), name);
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (var t = b.GetType(); m == null && t != typeof(Behaviour); t = t.BaseType)
                    m = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (arg == null ? 0 : 1));
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                var result = m.Invoke(b, arg == null ? null : new[] { arg });
                if (result is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e, name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// Brings each behaviour under root in line with its object's state: Awake once active, OnEnable/OnDisable as it
        /// goes live or not; a deactivated object's coroutines stop.
        internal static void Refresh(GameObject root)
        {
            if (root == null) return;
            foreach (var g in root.Tree(true).ToArray())
                foreach (var b in g.components.OfType<Behaviour>().ToArray())
                {
                    if (b.destroyed) continue;
                    if (!b.awoken && g.activeInHierarchy && !g.isAsset)
                    {
                        b.awoken = true;
                        Call(b, "Awake");
                    }
                    bool want = !b.destroyed && g.activeInHierarchy && !g.isAsset && b.enabled;
                    if (want && !b.live) { b.live = true; Call(b, "OnEnable"); }
                    else if (!want && b.live) { b.live = false; Call(b, "OnDisable"); }
                    if (!g.activeInHierarchy && b is MonoBehaviour mb) StopCoroutines(mb, null);
                }
        }

        internal static void QueueDestroy(Object obj, float at)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, at));
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            var go = o as GameObject;
            if (go != null)
            {
                var tree = go.Tree(true).ToArray();
                var all = tree.SelectMany(g => g.components.OfType<Behaviour>()).ToArray();
                foreach (var b in all)
                    if (b.live) { b.live = false; Call(b, "OnDisable"); }
                foreach (var b in all)
                    if (b.awoken) Call(b, "OnDestroy");
                go.transform.Link(null);
                foreach (var g in tree)
                {
                    foreach (var c in g.components) Kill(c);
                    g.destroyed = true;
                    GameObject.all.Remove(g);
                }
                return;
            }
            var comp = o as Component;
            if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
            if (comp is Behaviour bh)
            {
                if (bh.live) { bh.live = false; Call(bh, "OnDisable"); }
                if (bh.awoken) Call(bh, "OnDestroy");
            }
            if (comp != null) { comp.gameObject.components.Remove(comp); Kill(comp); }
            o.destroyed = true;
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is Behaviour b) behaviours.Remove(b);
            if (c is MonoBehaviour mb) StopCoroutines(mb, null);
        }

        internal static void UnloadScene()
        {
            foreach (var g in GameObject.all.Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray())
                DestroyNow(g);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method)
        {
            foreach (var c in coroutines.ToArray())
                if (ReferenceEquals(c.owner, owner) && (method == null || c.method == method)) { c.done = true; coroutines.Remove(c); }
        }

        static void Step(Coroutine c)
        {
            c.frame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || c.done)
            {
                c.done = true;
                coroutines.Remove(c);
                foreach (var w in coroutines.ToArray())
                    if (ReferenceEquals(w.wait, c) && !w.done) Step(w);
                return;
            }
            var y = c.routine.Current;
            if (y is WaitForSeconds ws) c.until = Time.time + ws.seconds;
            else if (y is IEnumerator nested && !(y is CustomYieldInstruction)) y = StartCoroutine(c.owner, nested, null);
            c.wait = y;
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            var y = c.wait;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || c.frame == Time.frameCount) return false;
            if (y is WaitForSeconds) return Time.time >= c.until;
            if (y is Coroutine n) return n.done;
            if (y is AsyncOperation a) return a.isDone;
            if (y is CustomYieldInstruction cy) return !cy.keepWaiting;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { StopCoroutines(c.owner, null); continue; }
                if (Ready(c, endOfFrame)) Step(c);
            }
        }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void Advance(float dt)
        {
            frameCount++;
            // time and unscaledTime grow by the same dt, and deltaTime is that dt. Unity behaves
            // this way only while its timeScale is 1, and this stub has no timeScale to change.
            deltaTime = dt;
            time += dt;
            unscaledTime += dt;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool done;
        float m_Progress;

        internal virtual bool Done { get { return done; } }
        public bool isDone { get { return Done; } internal set { done = value; } }
        public float progress { get { return isDone ? 1f : m_Progress; } internal set { m_Progress = value; } }
    }

    /// Instantiate: copies a GameObject's hierarchy with its components. Scripts' public fields of kinds the engine
    /// serializes are copied (stand-in classes' fields all), private ones keep what the constructor gave them; references
    /// to parts of the original hierarchy point at the clone's own parts.
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, bool place = false, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var root = Shell(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
            root.name = source.name + "(Clone)";
            if (parent != null) root.transform.Link(parent);
            if (worldPositionStays) { root.transform.position = source.transform.position; root.transform.rotation = source.transform.rotation; }
            if (place) { root.transform.position = position; root.transform.rotation = rotation; }
            Engine.Refresh(root);
            return (Object)map[original];
        }

        static GameObject Shell(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, null) { layer = source.layer, tag = source.tag, activeFlag = source.activeFlag };
            map[source] = go;
            foreach (var c in source.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
                Shell(child.gameObject, map).transform.Link(go.transform);
            return go;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(Engine.AnyInstance | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || (!engine && !(f.IsPublic && Serialized(f.FieldType)))) continue;
                    f.SetValue(target, CloneValue(f.GetValue(source), map, depth));
                }
            }
        }

        static bool Serialized(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsSerializable && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            object mapped;
            if (map.TryGetValue(v, out mapped)) return mapped;
            if (v is Object) return v;
            if (v is Delegate d)
                return Delegate.Combine(d.GetInvocationList().Select(p => p.Target != null && map.TryGetValue(p.Target, out var m)
                    ? Delegate.CreateDelegate(p.GetType(), m, p.Method) : p).ToArray());
            var t = v.GetType();
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CloneValue(a.GetValue(i), map, depth), i);
                return n;
            }
            if (v is IList list)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in list) n.Add(CloneValue(x, map, depth));
                return n;
            }
            if (v is IDictionary dict)
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) n[e.Key] = CloneValue(e.Value, map, depth);
                return n;
            }
            if (depth >= 10) return null;
            var copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
