// Stand-in for the Unity engine's player loop. It is not part of Unity's API: the Player program
// and the tests call EngineLoop.Tick to run a frame (FixedUpdate, Start, Update, Invoke,
// coroutines, DOTween, LateUpdate, end-of-frame Destroy) and EngineLoop.Reset for a clean state.
// It also holds the object registry, the lifecycle messages (private methods found by name),
// Instantiate's cloning and the prefab assets that a test or host registers for Resources.Load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
        private static float fixedAccumulator;
        internal static bool inFixedUpdate;

        /// <summary>Exceptions thrown by game code during messages and coroutines (logged, as the engine does).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        private class InvokeEntry
        {
            public MonoBehaviour Target;
            public string Method;
            public float Due;
        }

        /// <summary>Runs one frame of the given length in real seconds.</summary>
        public static void Tick(float seconds)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += seconds;
            // Real time is simulated here: unscaledTime and realtimeSinceStartup grow only by the
            // seconds passed to Tick, never by the wall clock. In Unity, realtimeSinceStartup
            // reads the system clock, so a WaitForSecondsRealtime ends only after that many frame
            // seconds have been ticked.
            Time.realtimeSinceStartup += seconds;

            fixedAccumulator += Time.deltaTime;
            // At most ten fixed steps run per frame, and any surplus stays in the accumulator for
            // later frames. Unity instead bounds the catch-up by Time.maximumDeltaTime rather than
            // by a step count.
            for (var steps = 0; fixedAccumulator >= Time.fixedDeltaTime && steps < 10; steps++)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                inFixedUpdate = true;
                try { Broadcast("FixedUpdate"); }
                finally { inFixedUpdate = false; }
            }

            foreach (var mb in LiveBehaviours())
                if (mb.awoken && !mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Call(mb, "Start", null, false);
                }
            Broadcast("Update");
            RunInvokes();
            RunCoroutines(false);
            DG.Tweening.DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime);
            Broadcast("LateUpdate");
            RunCoroutines(true);
            ProcessDestroys();
            keysDown.Clear();
        }

        /// <summary>Runs frames for the given seconds of real time.</summary>
        public static void Run(float seconds, float frame = 1f / 60f)
        {
            for (var t = 0f; t < seconds - 1e-6f; t += frame) Tick(frame);
        }

        /// <summary>Destroys every object without messages, and clears time, PlayerPrefs, assets and tweens.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) MarkDestroyed(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            assets.Clear();
            keysDown.Clear();
            Errors.Clear();
            fixedAccumulator = 0;
            Time.ResetClock();
            PlayerPrefs.DeleteAll();
            SceneManagement.SceneManager.ResetScenes();
            DG.Tweening.DOTween.KillAll();
        }

        /// <summary>Registers a prefab or other asset that Resources.Load returns for the path.</summary>
        public static void SetAsset(string path, Object asset)
        {
            if (asset is GameObject go) go.isAsset = true;
            assets[path] = asset;
        }

        /// <summary>Creates an empty prefab asset at a Resources path; objects parented under it are part of the prefab and get no messages.</summary>
        public static GameObject CreatePrefab(string path, string name = null)
        {
            var go = new GameObject(name ?? path.Substring(path.LastIndexOf('/') + 1)) { isAsset = true };
            assets[path] = go;
            return go;
        }

        /// <summary>Presses a key for the next frame (Input.GetKeyDown).</summary>
        public static void KeyDown(KeyCode key) => keysDown.Add(key);

        internal static void Register(GameObject go) => objects.Add(go);

        internal static GameObject[] SceneObjects() => objects.Where(g => !g.destroyed && !g.IsAsset).ToArray();

        private static bool Live(GameObject go) => go.activeInHierarchy && !go.IsAsset;

        private static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            return list;
        }

        private static void Broadcast(string message)
        {
            foreach (var mb in LiveBehaviours())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, message, null, false);
        }

        // ---- lifecycle ----

        internal static List<KeyValuePair<GameObject, bool>> ActiveStates(GameObject root)
        {
            var list = new List<KeyValuePair<GameObject, bool>>();
            void Walk(GameObject g)
            {
                list.Add(new KeyValuePair<GameObject, bool>(g, Live(g)));
                foreach (Transform c in g.transform) Walk(c.gameObject);
            }
            Walk(root);
            return list;
        }

        internal static void ApplyActiveChange(List<KeyValuePair<GameObject, bool>> before)
        {
            foreach (var pair in before)
            {
                var go = pair.Key;
                if (go.destroyed) continue;
                var now = Live(go);
                if (now == pair.Value) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (now)
                    {
                        Wake(mb);
                    }
                    else
                    {
                        Disable(mb);
                        StopAllCoroutines(mb);
                    }
                }
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!Live(mb.gameObject)) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null, false);
            }
            if (mb.enabledValue && !mb.enabledMessageSent && !mb.destroyed && Live(mb.gameObject))
            {
                mb.enabledMessageSent = true;
                Call(mb, "OnEnable", null, false);
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (!mb.enabledMessageSent) return;
            mb.enabledMessageSent = false;
            Call(mb, "OnDisable", null, false);
        }

        internal static void OnComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) Wake(mb);
        }

        internal static void EnabledChanged(Behaviour b, bool wasActive)
        {
            if (!(b is MonoBehaviour mb)) return;
            if (b.enabledValue) Wake(mb);
            else Disable(mb);
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            return Methods(type, name).FirstOrDefault(m => m.GetParameters().Length == parameters);
        }

        private static MethodInfo[] Methods(Type type, string name)
        {
            var key = type.AssemblyQualifiedName + ":" + name;
            if (!methodCache.TryGetValue(key, out var found))
            {
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
                methodCache[key] = found = list.ToArray();
            }
            return found;
        }

        /// <summary>Calls the named method of the behaviour, with the argument where it takes one; false when it has none.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg, bool passArg)
        {
            var methods = Methods(mb.GetType(), name);
            if (methods.Length == 0) return false;
            MethodInfo m = null;
            if (passArg)
                m = methods.FirstOrDefault(x => x.GetParameters().Length == 1 &&
                    (arg == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
            m = m ?? methods.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return false;
            try
            {
                var result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
            }
            return true;
        }

        internal static void LogException(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.ToString());
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float time) =>
            invokes.Add(new InvokeEntry { Target = mb, Method = method, Due = Time.time + time });

        internal static void CancelInvoke(MonoBehaviour mb, string method) =>
            invokes.RemoveAll(i => i.Target == (object)mb && (method == null || i.Method == method));

        internal static bool IsInvoking(MonoBehaviour mb, string method) =>
            invokes.Any(i => i.Target == (object)mb && i.Method == method);

        private static void RunInvokes()
        {
            foreach (var entry in invokes.ToArray())
            {
                if (entry.Target.destroyed) { invokes.Remove(entry); continue; }
                if (Time.time < entry.Due) continue;
                invokes.Remove(entry);
                Call(entry.Target, entry.Method, null, false);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { Owner = owner, Routine = routine };
            co.Stack.Push(routine);
            if (!Live(owner.gameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.Done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.Done = true;
            coroutines.Remove(co);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in coroutines.Where(c => c.Owner == (object)owner && c.Routine == routine).ToArray()) StopCoroutine(co);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.Owner == (object)owner).ToArray()) StopCoroutine(co);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.Done) continue;
                if (co.Owner.destroyed || !Live(co.Owner.gameObject)) { StopCoroutine(co); continue; }
                if (co.EndOfFrame != endOfFrame || !Ready(co)) continue;
                Step(co);
            }
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.Waiting)
            {
                case null:
                    return Time.frameCount > co.YieldFrame;
                case WaitForSeconds w:
                    return Time.time >= co.WaitUntil;
                case WaitForSecondsRealtime w:
                    return Time.realtimeSinceStartup >= co.WaitUntil;
                case Coroutine inner:
                    return inner.Done;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                default:
                    return Time.frameCount > co.YieldFrame;
            }
        }

        private static void Step(Coroutine co)
        {
            co.Waiting = null;
            co.EndOfFrame = false;
            while (!co.Done)
            {
                var current = co.Stack.Peek();
                bool moved;
                try { moved = current.MoveNext(); }
                catch (Exception e)
                {
                    LogException(e);
                    StopCoroutine(co);
                    return;
                }
                if (!moved)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0) { StopCoroutine(co); return; }
                    continue;
                }
                var y = current.Current;
                co.YieldFrame = Time.frameCount;
                switch (y)
                {
                    case WaitForSecondsRealtime r:
                        co.Waiting = r;
                        co.WaitUntil = Time.realtimeSinceStartup + r.waitTime;
                        return;
                    case CustomYieldInstruction custom:
                        co.Waiting = custom;
                        return;
                    case IEnumerator nested:
                        co.Stack.Push(nested);
                        continue;
                    case WaitForSeconds w:
                        co.Waiting = w;
                        co.WaitUntil = Time.time + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.EndOfFrame = true;
                        return;
                    case Coroutine inner:
                        co.Waiting = inner.Done ? null : inner;
                        return;
                    default:
                        return;
                }
            }
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj is null || obj.destroyed) return;
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void ProcessDestroys()
        {
            foreach (var pair in pendingDestroys.ToArray())
            {
                if (Time.time < pair.Value) continue;
                pendingDestroys.Remove(pair);
                DestroyNow(pair.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    foreach (var pair in ActiveStates(go))
                        foreach (var c in pair.Key.components.ToArray())
                            if (c is MonoBehaviour mb && !mb.destroyed)
                            {
                                Disable(mb);
                                if (mb.awoken) Call(mb, "OnDestroy", null, false);
                            }
                    go.transform._parent?.children.Remove(go.transform);
                    go.transform._parent = null;
                    MarkDestroyed(go);
                    break;
                // Destroying a Transform is silently ignored in this stub, whereas Unity logs an
                // error and leaves the component in place.
                case Transform _:
                    break;
                case Component comp:
                    if (comp is MonoBehaviour behaviour)
                    {
                        Disable(behaviour);
                        if (behaviour.awoken) Call(behaviour, "OnDestroy", null, false);
                        StopAllCoroutines(behaviour);
                        CancelInvoke(behaviour, null);
                    }
                    comp.destroyed = true;
                    comp.gameObject.components.Remove(comp);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    StopAllCoroutines(mb);
                    CancelInvoke(mb, null);
                }
            }
            foreach (var child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> placement)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.CloneAsset();

            var map = new Dictionary<object, Object>();
            var copy = Shell(source, map);
            copy.isAsset = true; // no messages while the fields are copied
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.isAsset = false;
            var before = ActiveStates(copy).Select(p => new KeyValuePair<GameObject, bool>(p.Key, false)).ToList();
            if (parent != null)
            {
                var t = copy.transform;
                var local = t.localPosition;
                t._parent = parent;
                parent.children.Add(t);
                // With worldPositionStays, the copy's local position is reused as its world
                // position, and its local rotation and scale are kept unchanged. Unity keeps the
                // original's world position, rotation and scale, so the two agree only when the
                // original has no parent and the new parent has no rotation or scale.
                if (worldPositionStays) t.position = local;
            }
            if (placement != null)
            {
                copy.transform.position = placement.Item1;
                copy.transform.rotation = placement.Item2;
            }
            ApplyActiveChange(before);
            return original is GameObject ? copy : map[original];
        }

        private static GameObject Shell(GameObject source, Dictionary<object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            go.activeSelfValue = source.activeSelfValue;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.gameObject = go;
                if (c is Behaviour b) ((Behaviour)clone).enabledValue = b.enabledValue;
                go.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform)
            {
                var childCopy = Shell(child.gameObject, map);
                childCopy.transform._parent = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        private static readonly object Skip = new object();

        private static bool IsEngineType(Type t)
        {
            var ns = t.Namespace ?? "";
            return ns.StartsWith("UnityEngine") || ns.StartsWith("TMPro") || ns.StartsWith("Spine") || ns.StartsWith("SuperScrollView");
        }

        private static void CopyFields(Component from, Component to, Dictionary<object, Object> map)
        {
            if (from is Transform ft)
            {
                var tt = (Transform)to;
                tt.localPosition = ft.localPosition;
                tt.localRotation = ft.localRotation;
                tt.localScale = ft.localScale;
                if (ft is RectTransform fr && tt is RectTransform tr)
                {
                    tr.sizeDelta = fr.sizeDelta;
                    tr.anchorMin = fr.anchorMin;
                    tr.anchorMax = fr.anchorMax;
                    tr.pivot = fr.pivot;
                }
                return;
            }
            CopyObjectFields(from, to, map, 0);
        }

        private static void CopyObjectFields(object from, object to, Dictionary<object, Object> map, int depth)
        {
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                var all = IsEngineType(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetCustomAttribute<NonSerializedAttribute>() != null || f.IsInitOnly && !all) continue;
                    if (!all && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    var ftype = f.FieldType;
                    if (typeof(Delegate).IsAssignableFrom(ftype) || ftype.Name.EndsWith("Event") || ftype.Name.StartsWith("UnityEvent")) continue;
                    var value = CopyValue(f.GetValue(from), map, depth);
                    if (value != Skip) f.SetValue(to, value);
                }
            }
        }

        private static object CopyValue(object v, Dictionary<object, Object> map, int depth)
        {
            switch (v)
            {
                case null:
                    // A null value is copied as null, so a null field of a serializable class
                    // stays null in the clone, whereas Unity's serializer gives such a field a new
                    // instance.
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return v;
            }
            var type = v.GetType();
            if (type.IsValueType) return v;
            if (depth > 6) return Skip;
            if (v is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++)
                {
                    var e = CopyValue(array.GetValue(i), map, depth + 1);
                    copy.SetValue(e == Skip ? array.GetValue(i) : e, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v)
                {
                    var e = CopyValue(item, map, depth + 1);
                    list.Add(e == Skip ? item : e);
                }
                return list;
            }
            if (type.GetCustomAttribute<SerializableAttribute>() != null && !(v is IEnumerable) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(type);
                CopyObjectFields(v, copy, map, depth + 1);
                return copy;
            }
            return Skip;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal bool Done;
        internal object Waiting;
        internal float WaitUntil;
        internal int YieldFrame;
        internal bool EndOfFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class CustomYieldInstruction : IEnumerator
    {
        public virtual bool keepWaiting => false;
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        private float? until;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                until = until ?? Time.realtimeSinceStartup + waitTime;
                return Time.realtimeSinceStartup < until;
            }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Step has no case for this type, so a coroutine yielding it resumes on the next frame after
    /// Update, as for a null yield. Unity resumes it after the next FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public static class Time
    {
        private static float _deltaTime;
        public static float deltaTime
        {
            get => EngineLoop.inFixedUpdate ? fixedDeltaTime : _deltaTime;
            internal set => _deltaTime = value;
        }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        /// <summary>
        /// Loading a scene does not reset this value in the stub, unlike Unity, where it counts
        /// from the last level load.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static int frameCount { get; internal set; }

        internal static void ResetClock()
        {
            _deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
