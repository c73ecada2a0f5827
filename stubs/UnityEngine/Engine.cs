// Stand-in for the Unity engine (not Unity's code): the frame loop and the host side that the example and
// the tests drive. It loads a scene built in code, runs frames of 1/60 s, sends the script messages by name,
// runs coroutines and Invoke, clones hierarchies for Instantiate, finds 2D trigger overlaps and mouse hits,
// and destroys objects at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static readonly List<(Object obj, float due)> toDestroy = new List<(Object, float)>();
        static readonly List<(int frame, Action action)> later = new List<(int, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(int, int)> contacts = new HashSet<(int, int)>();
        static bool loading;

        /// <summary>Exceptions thrown by scripts; Unity logs them and goes on, and so does this loop.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public const float FrameTime = 1f / 60f;

        /// <summary>Clears everything and starts the clock from zero, as a fresh start of the game.</summary>
        public static void Reset()
        {
            foreach (var go in objects) go.destroyed = true;
            foreach (var mb in behaviours) mb.destroyed = true;
            objects.Clear(); behaviours.Clear(); colliders.Clear(); invokes.Clear(); coroutines.Clear();
            toStart.Clear(); toDestroy.Clear(); later.Clear(); contacts.Clear(); Exceptions.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Unload();
            Animator.ClearEvents();
            AppLovin.Reset();
            PaperPlaneTools.Alert.CloseAll();
        }

        /// <summary>A prefab: a template that gets no messages; Instantiate and the pools make live copies.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

        /// <summary>Builds a scene: the objects made inside wake up (Awake, OnEnable) once all of them are wired.</summary>
        public static void LoadScene(Action build)
        {
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (var go in objects.ToArray())
                if (go.transform.parentT == null) Refresh(go);
        }

        public static void Run(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--) Frame();
        }

        /// <summary>Runs `action` that many frames later, at the end of that frame (the SDK stand-ins answer so).</summary>
        public static void Later(int frames, Action action) => later.Add((Time.frameCount + frames, action));

        public static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            RunStarts();

            float scaled = Time.time;
            while (Time.fixedTime + Time.fixedDeltaTime <= scaled + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                CallAll("FixedUpdate");
            }
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;

            MouseEvents();
            RunStarts();
            CallAll("Update");
            StepCoroutines(false);
            foreach (var inv in invokes.Where(i => i.due <= Time.time + 1e-5f).ToArray())
            {
                if (!invokes.Remove(inv) || inv.owner.destroyed) continue;
                // as Unity, Invoke calls only a method without parameters
                var m = FindMethod(inv.owner.GetType(), inv.method);
                if (m == null || m.GetParameters().Length > 0) Debug.LogError("Invoke: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called");
                else Call(inv.owner, m, null);
            }
            Animator.RunEvents();
            // Trigger checks run once per frame, after Update, coroutines and Invoke, not in the
            // fixed-step physics pass where Unity sends them. Only OnTriggerEnter2D is ever sent
            // here, with no Stay or Exit message.
            Physics();
            foreach (var l in later.Where(l => l.frame <= Time.frameCount).ToArray())
            {
                if (later.Remove(l)) Try(l.action);
            }
            StepCoroutines(true);
            foreach (var d in toDestroy.Where(d => d.due <= Time.time + 1e-5f).ToArray())
            {
                if (toDestroy.Remove(d)) DestroyNow(d.obj);
            }
        }

        /// <summary>As Unity quits: OnApplicationQuit, then OnDisable on every live component.</summary>
        public static void Quit()
        {
            CallAll("OnApplicationQuit");
            // No OnDestroy follows here, whereas Unity destroys the scene's objects on quit and
            // calls OnDestroy on them.
            foreach (var mb in behaviours.ToArray())
                if (mb.enableSent)
                {
                    mb.enableSent = false;
                    Call(mb, FindMethod(mb.GetType(), "OnDisable"), null);
                }
        }

        /// <summary>The live objects, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects => objects.Where(o => o.activeInHierarchy);

        /// <summary>The scene's top objects, shown or hidden.</summary>
        public static IEnumerable<GameObject> Roots => objects.Where(o => o.transform.parentT == null && !o.isPrefab);

        /// <summary>What OnGUI draws this frame.</summary>
        public static List<string> DrawGUI()
        {
            GUI.labels.Clear();
            CallAll("OnGUI");
            return new List<string>(GUI.labels);
        }

        static void RunStarts()
        {
            while (toStart.Count > 0)
            {
                var batch = toStart.ToArray();
                toStart.Clear();
                foreach (var mb in batch)
                    if (mb.enableSent && !mb.started)
                    {
                        mb.started = true;
                        Call(mb, FindMethod(mb.GetType(), "Start"), null);
                    }
            }
        }

        static void CallAll(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.enableSent && mb.started)
                {
                    var m = FindMethod(mb.GetType(), message);
                    if (m != null) Call(mb, m, null);
                }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        static object Call(MonoBehaviour mb, MethodInfo m, object arg)
        {
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        static void Try(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Sends to every script of the object that has the method; false when none has it.</summary>
        public static bool SendMessage(GameObject go, string method, object arg)
        {
            bool received = false;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && FindMethod(mb.GetType(), method) is MethodInfo m)
                {
                    received = true;
                    // A string argument is parsed into the receiver's parameter type here: an enum
                    // by name, a number with invariant culture. Unity does not convert SendMessage
                    // arguments.
                    Call(mb, m, arg is string s && m.GetParameters().Length == 1 ? Convert(s, m.GetParameters()[0].ParameterType) : arg);
                }
            if (!received) Debug.LogError("SendMessage " + method + " has no receiver!");
            return received;
        }

        static object Convert(string s, Type type) =>
            type == typeof(string) || type == typeof(object) ? s
            : type.IsEnum ? Enum.Parse(type, s)
            : System.Convert.ChangeType(s, type, System.Globalization.CultureInfo.InvariantCulture);

        // ---- activation ----

        internal static void Refresh(GameObject go)
        {
            if (!loading) RefreshTree(go.transform);
        }

        internal static void RefreshObject(GameObject go)
        {
            if (loading) return;
            bool active = go.activeInHierarchy;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    if (active && !mb.awoken)
                    {
                        mb.awoken = true;
                        Call(mb, FindMethod(mb.GetType(), "Awake"), null);
                    }
                    bool on = go.activeInHierarchy && mb.enabledFlag && !mb.destroyed;
                    if (on && !mb.enableSent)
                    {
                        mb.enableSent = true;
                        Call(mb, FindMethod(mb.GetType(), "OnEnable"), null);
                        if (!mb.started) toStart.Add(mb);
                    }
                    else if (!on && mb.enableSent)
                    {
                        mb.enableSent = false;
                        Call(mb, FindMethod(mb.GetType(), "OnDisable"), null);
                    }
                    if (!go.activeInHierarchy) coroutines.RemoveAll(r => r.owner == mb);
                }
        }

        static void RefreshTree(Transform t)
        {
            if (t.gameObject.destroyed) return;
            RefreshObject(t.gameObject);
            foreach (var child in t.children.ToArray()) RefreshTree(child);
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (!(obj is null) && !obj.destroyed) toDestroy.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) DestroyNow(c);
                go.transform.parentT?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.enableSent) Call(mb, FindMethod(mb.GetType(), "OnDisable"), null);
                    if (mb.awoken) Call(mb, FindMethod(mb.GetType(), "OnDestroy"), null);
                    behaviours.Remove(mb);
                    coroutines.RemoveAll(r => r.owner == mb);
                    invokes.RemoveAll(i => i.owner == mb);
                }
                if (c is Collider2D col) colliders.Remove(col);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        // ---- instantiate ----

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (!(original is GameObject) && !(original is Component))
                return (T)CloneFields(original, new Dictionary<Object, Object>());
            var sourceGo = original is Component oc ? oc.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            var clone = CloneTree(sourceGo.transform, map);
            foreach (var pair in map) CopyFields(pair.Key, pair.Value, map);
            clone.name = sourceGo.name + "(Clone)";
            clone.transform.SetParent(parent, false);
            loading = wasLoading;
            Refresh(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(Transform source, Dictionary<Object, Object> map)
        {
            var src = source.gameObject;
            var go = new GameObject(src.name) { tag = src.tag, activeFlag = src.activeFlag };
            map[src] = go;
            if (source is RectTransform) go.AddComponent<RectTransform>();
            map[source] = go.transform;
            foreach (var c in src.components)
                if (!(c is Transform)) { var copy = (Component)Activator.CreateInstance(c.GetType(), true); go.Attach(copy); map[c] = copy; }
            foreach (var child in source.children)
            {
                var childGo = CloneTree(child, map);
                childGo.transform.parentT = go.transform;
                go.transform.children.Add(childGo.transform);
            }
            return go;
        }

        static object CloneFields(object source, Dictionary<Object, Object> map)
        {
            var copy = source.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(source.GetType(), true) : RuntimeHelpers.GetUninitializedObject(source.GetType());
            CopyFields(source, copy, map);
            return copy;
        }

        // Copies what Unity serializes: public and [SerializeField] fields of the game's types, all but
        // [NonSerialized] fields of the engine's own; references into the cloned hierarchy point at the clones.
        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                    if (f.IsNotSerialized || f.IsInitOnly && !engine) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (TryClone(f.GetValue(source), map, engine, out var value)) f.SetValue(target, value);
                }
        }

        static bool TryClone(object v, Dictionary<Object, Object> map, bool shallowOk, out object result)
        {
            result = v;
            switch (v)
            {
                case null: return true;
                case Object o: result = map.TryGetValue(o, out var m) ? m : o; return true;
                case string _: return true;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) if (TryClone(a.GetValue(i), map, shallowOk, out var e)) arr.SetValue(e, i);
                    result = arr;
                    return true;
                case IList list when v.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) copy.Add(TryClone(item, map, shallowOk, out var e) ? e : null);
                    result = copy;
                    return true;
            }
            var type = v.GetType();
            if (type.IsValueType) return true;
            if (type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type)) { result = CloneFields(v, map); return true; }
            return shallowOk;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (var c in coroutines.Where(c => which(c)).ToArray()) { c.done = true; coroutines.Remove(c); }
        }

        static void Step(Coroutine c)
        {
            while (true)
            {
                bool more;
                try { more = c.stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; c.stack.Clear(); }
                if (c.done) return;
                if (!more)
                {
                    if (c.stack.Count > 0) c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); return; }
                    continue;
                }
                var y = c.stack.Peek().Current;
                c.frame = Time.frameCount;
                c.wait = y;
                c.until = y is WaitForSeconds w ? Time.time + w.seconds : y is WaitForSecondsRealtime r ? Time.realtimeSinceStartup + r.waitTime : 0;
                if (y is IEnumerator inner && !(y is CustomYieldInstruction)) { c.stack.Push(inner); continue; }
                return;
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || (c.wait is WaitForEndOfFrame) != endOfFrame) continue;
                bool ready = c.wait switch
                {
                    WaitForEndOfFrame _ => true,
                    WaitForSeconds _ => Time.time + 1e-5f >= c.until && c.frame < Time.frameCount,
                    WaitForSecondsRealtime _ => Time.realtimeSinceStartup + 1e-5f >= c.until && c.frame < Time.frameCount,
                    CustomYieldInstruction y => !y.keepWaiting,
                    Coroutine other => other.done,
                    _ => c.frame < Time.frameCount,
                };
                if (ready) Step(c);
            }
        }

        // ---- 2D physics: trigger overlaps and the mouse ----

        static void Physics()
        {
            var live = colliders.Where(c => c.enabledFlag && c.gameObject.activeInHierarchy).ToArray();
            var now = new HashSet<(int, int)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    // A pair counts when either collider is a trigger. Unlike Unity, no
                    // Rigidbody2D is needed here, and two non-trigger colliders send no collision
                    // message at all.
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !a.Overlaps(b)) continue;
                    var key = (a.id, b.id);
                    now.Add(key);
                    if (contacts.Contains(key)) continue;
                    Touch(a, b);
                    Touch(b, a);
                }
            contacts = now;
        }

        static void Touch(Collider2D self, Collider2D other)
        {
            if (!self.enabledFlag || !other.enabledFlag || !self.gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy) return;
            foreach (var c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && mb.enableSent && FindMethod(mb.GetType(), "OnTriggerEnter2D") is MethodInfo m)
                    Call(mb, m, other);
        }

        static void MouseEvents()
        {
            var cam = Camera.main;
            if (cam == null) return;
            var p = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -cam.transform.position.z));
            // Only circle colliders can take the mouse here; the lowest z wins, and ties go to the
            // smallest radius. Unity accepts colliders of any shape and also sends OnMouseEnter,
            // OnMouseExit, OnMouseUp and OnMouseDrag, which this stub never sends.
            var hit = colliders.OfType<CircleCollider2D>()
                .Where(c => c.enabledFlag && c.gameObject.activeInHierarchy && c.Contains(p))
                .OrderBy(c => c.transform.position.z).ThenBy(c => c.WorldRadius).FirstOrDefault();
            if (hit == null) return;
            if (Input.GetMouseButtonDown(0)) SendToActive(hit.gameObject, "OnMouseDown");
            SendToActive(hit.gameObject, "OnMouseOver");
        }

        static void SendToActive(GameObject go, string message)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.enableSent && FindMethod(mb.GetType(), message) is MethodInfo m) Call(mb, m, null);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        /// <summary>
        /// Always false here, unlike Unity, where keepWaiting stays true until the real-time span
        /// has passed. In this stub the wait is timed by Engine.StepCoroutines instead: its
        /// WaitForSecondsRealtime case comes before the CustomYieldInstruction case and compares
        /// realtimeSinceStartup with the end time that Step stored.
        /// </summary>
        public override bool keepWaiting => false;
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

}
