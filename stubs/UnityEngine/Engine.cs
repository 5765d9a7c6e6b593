// Stand-in for the Unity player loop (not a Unity type): lifecycle messages, simulated frames, coroutines, destruction, scenes, taps and keys; host/ and tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public interface IResourceProvider
    {
        Object Load(string path, Type type);
        Object[] LoadAll(string path, Type type);
    }

    public static class Engine
    {
        public const float FrameSeconds = 1f / 60f;

        internal static int buildDepth;
        internal static int assetDepth;
        internal static List<GameObject> built;

        static readonly List<GameObject> liveObjects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        /// <summary>The awake behaviours that have each broadcast message, so a frame only visits those.</summary>
        static readonly Dictionary<string, List<Behaviour>> receivers = new Dictionary<string, List<Behaviour>>();
        static readonly string[] BroadcastMessages = { "FixedUpdate", "Update", "LateUpdate", "OnApplicationFocus", "OnApplicationPause", "OnApplicationQuit" };
        static readonly List<Behaviour> notStarted = new List<Behaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static bool startPending;
        static readonly List<CoroutineState> coroutines = new List<CoroutineState>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> loadedResources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static float fixedAccumulator;
        internal static bool inFixedStep;

        public static IResourceProvider resources;
        /// <summary>Raised at the end of every frame, for the host to watch the screen.</summary>
        public static event Action onFrameEnd;
        public static bool quitRequested;
        /// <summary>Every Debug.Log line (type, message), for the host and tests.</summary>
        public static event Action<LogType, string> onLog;

        internal static void Log(LogType type, string message)
        {
            if (onLog != null) onLog(type, message);
            else Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
        }

        // ---- objects and lifecycle -------------------------------------------------------

        public static IEnumerable<GameObject> LiveObjects() { return liveObjects.Where(g => !g.destroyed).ToList(); }

        /// <summary>Builds a prefab: objects made inside fill are assets that get no messages until instantiated.</summary>
        public static GameObject CreatePrefab(string name, Action<GameObject> fill)
        {
            buildDepth++;
            assetDepth++;
            try
            {
                GameObject root = new GameObject(name);
                if (fill != null) fill(root);
                return root;
            }
            finally { assetDepth--; buildDepth--; }
        }

        internal static void MakeLive(List<GameObject> objects)
        {
            List<GameObject> fresh = objects.Where(g => !g.live && !g.destroyed && !g.isAsset).ToList();
            foreach (GameObject g in fresh)
            {
                g.live = true;
                liveObjects.Add(g);
            }
            Activate(fresh.Where(g => g.activeInHierarchy).ToList());
        }

        internal static void Activate(List<GameObject> objects)
        {
            AwakeAndEnable(objects.SelectMany(g => g.components).ToList());
        }

        /// <summary>Awake for every component not yet awake, then OnEnable for the enabled ones.</summary>
        internal static void AwakeAndEnable(List<Component> components)
        {
            List<Behaviour> list = components.OfType<Behaviour>().Where(b => !b.destroyed).ToList();
            foreach (Behaviour b in list)
            {
                if (b.awoken) continue;
                b.awoken = true;
                Register(b);
                Send(b, "Awake");
            }
            startPending = true;
            // Every behaviour in the batch gets Awake before any of them gets OnEnable. Unity
            // instead calls each behaviour's OnEnable right after its own Awake, so the order
            // across components differs.
            foreach (Behaviour b in list)
                if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void Deactivate(List<GameObject> objects)
        {
            foreach (GameObject g in objects)
            {
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                    if (b.enabled && b.awoken) Send(b, "OnDisable");
                StopCoroutinesOf(g);
            }
        }

        internal static void HierarchyChanged(GameObject g, bool wasActive)
        {
            if (!g.live || g.destroyed) return;
            bool isActive = g.activeInHierarchy;
            if (isActive && !wasActive) Activate(g.SelfAndDescendants().Where(o => o.activeInHierarchy && o.live).ToList());
            else if (!isActive && wasActive) Deactivate(g.SelfAndDescendants().Where(o => o.live && o.activeSelf).ToList());
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj == null) return;
            // A GameObject that is an asset is dropped here without a word, unlike Unity, which
            // logs an error when asked to destroy an asset. A component of an asset still goes
            // into the queue.
            if (obj is GameObject && ((GameObject)obj).isAsset) return;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> all = go.SelfAndDescendants().ToList();
                Deactivate(all.Where(g => g.live && g.activeInHierarchy).ToList());
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components)
                    {
                        if (c is Behaviour && ((Behaviour)c).awoken) Send((Behaviour)c, "OnDestroy");
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                }
                go.transform.DetachFromParent();
                liveObjects.RemoveAll(g => g.destroyed);
                Unregister(b => b.destroyed);
                return;
            }
            Component comp = (Component)obj;
            Behaviour beh = comp as Behaviour;
            if (beh != null && beh.awoken)
            {
                if (beh.enabled && comp.gameObject.activeInHierarchy) Send(beh, "OnDisable");
                Send(beh, "OnDestroy");
                StopCoroutines(beh as MonoBehaviour);
            }
            comp.destroyed = true;
            comp.gameObject.RemoveComponent(comp);
            Unregister(b => b == beh);
        }

        static void Register(Behaviour b)
        {
            behaviours.Add(b);
            notStarted.Add(b);
            if (b is Collider2D) colliders.Add((Collider2D)b);
            if (!(b is MonoBehaviour)) return;
            foreach (string message in BroadcastMessages)
            {
                if (FindMethod(b.GetType(), message) == null) continue;
                List<Behaviour> list;
                if (!receivers.TryGetValue(message, out list)) receivers[message] = list = new List<Behaviour>();
                list.Add(b);
            }
        }

        static void Unregister(Predicate<Behaviour> gone)
        {
            behaviours.RemoveAll(gone);
            notStarted.RemoveAll(gone);
            colliders.RemoveAll(c => gone(c));
            foreach (List<Behaviour> list in receivers.Values) list.RemoveAll(gone);
        }

        // ---- messages --------------------------------------------------------------------

        static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            MethodInfo m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }

        internal static bool Send(Behaviour b, string message, params object[] args)
        {
            if (!(b is MonoBehaviour)) return false;
            return Invoke(b, message, args);
        }

        /// <summary>Calls a method by name as Unity's messages do; an exception is logged, not thrown.</summary>
        internal static bool Invoke(Component target, string name, object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] call = ps.Length == 0 ? null : (args != null && args.Length == ps.Length ? args : null);
            if (ps.Length > 0 && call == null) return false;
            try
            {
                object result = m.Invoke(target, call);
                if (result is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            return true;
        }

        internal static void LogException(Exception e)
        {
            Log(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        static void Broadcast(string message, params object[] args)
        {
            List<Behaviour> list;
            if (!receivers.TryGetValue(message, out list)) return;
            // Only those active when the message goes out get it: one enabled on the way waits for the next frame, as in Unity.
            foreach (Behaviour b in list.Where(x => !x.destroyed && x.isActiveAndEnabled).ToArray())
                if (!b.destroyed && b.isActiveAndEnabled) Send(b, message, args);
        }

        // ---- frames ----------------------------------------------------------------------

        /// <summary>Runs one frame of simulated time (1/60 s times Time.timeScale).</summary>
        public static void Step()
        {
            WWW.CompletePending();
            Time.BeginFrame(FrameSeconds);
            SceneManagement.SceneManager.Tick();
            fixedAccumulator += Time.deltaTime;
            // Start for behaviours woken since the last frame runs only after this fixed-step
            // loop. An awake, enabled behaviour can therefore get FixedUpdate before its Start. In
            // Unity, Start comes before a behaviour's first FixedUpdate.
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics2D.Step();
                inFixedStep = false;
                RunCoroutines(CoroutineState.Phase.Fixed);
            }
            // Start waits for a behaviour's first active and enabled frame; only enabling can bring one.
            Behaviour[] waiting = startPending ? notStarted.ToArray() : new Behaviour[0];
            startPending = false;
            foreach (Behaviour b in waiting)
            {
                if (b.started || b.destroyed) continue;
                if (!b.isActiveAndEnabled) continue;
                b.started = true;
                notStarted.Remove(b);
                Send(b, "Start");
            }
            Broadcast("Update");
            RunCoroutines(CoroutineState.Phase.Update);
            Broadcast("LateUpdate");
            RunCoroutines(CoroutineState.Phase.EndOfFrame);
            // Delayed destroys run only after the WaitForEndOfFrame coroutines of this frame.
            // Those coroutines still see objects destroyed this frame. In Unity, destruction
            // happens before rendering, so such objects are already gone when those coroutines
            // resume.
            foreach (var entry in destroyQueue.Where(e => e.Value <= Time.time).ToList())
            {
                destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
            Input.EndFrame();
            if (onFrameEnd != null) onFrameEnd();
        }

        /// <summary>Runs frames until the given simulated real-time seconds have passed.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / FrameSeconds - 0.001f);
            for (int i = 0; i < frames && !quitRequested; i++) Step();
        }

        public static void PressKey(KeyCode key) { Input.Press(key); }

        /// <summary>The application is closing: OnApplicationQuit to every behaviour.</summary>
        public static void Shutdown() { Broadcast("OnApplicationQuit"); }

        public static void SetFocus(bool hasFocus)
        {
            Broadcast("OnApplicationFocus", hasFocus);
            Broadcast("OnApplicationPause", !hasFocus);
        }

        /// <summary>Pointer down, up and click on the object, handled as the EventSystem does: by the nearest object up the tree with a handler.</summary>
        public static bool Tap(GameObject target)
        {
            var data = new PointerEventData();
            bool handled = false;
            handled |= Execute<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            handled |= Execute<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            handled |= Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            return handled;
        }

        static bool Execute<T>(GameObject target, Action<T> call) where T : class
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                List<T> handlers = t.gameObject.components.OfType<T>().Where(h => !(h is Behaviour) || ((Behaviour)(object)h).isActiveAndEnabled).ToList();
                if (handlers.Count == 0) continue;
                foreach (T h in handlers)
                {
                    try { call(h); }
                    catch (Exception e) { LogException(e); }
                }
                return true;
            }
            return false;
        }

        // ---- coroutines ------------------------------------------------------------------

        internal class CoroutineState
        {
            public enum Phase { Update, Fixed, EndOfFrame }
            public MonoBehaviour owner;
            public IEnumerator root;
            public Coroutine handle;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public Phase phase;
            public Func<bool> waitUntil;
            public int lastFrame;
            public bool done;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var state = new CoroutineState { owner = owner, root = routine, handle = new Coroutine() };
            state.handle.state = state;
            state.stack.Push(routine);
            coroutines.Add(state);
            Advance(state);
            return state.handle;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine, Coroutine handle)
        {
            foreach (CoroutineState s in coroutines.Where(c => c.owner == owner && (c.root == routine && routine != null || c.handle == handle && handle != null)).ToList())
                Finish(s);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (CoroutineState s in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToList()) Finish(s);
        }

        static void StopCoroutinesOf(GameObject g)
        {
            foreach (CoroutineState s in coroutines.Where(c => ReferenceEquals(c.owner.gameObjectRef, g)).ToList()) Finish(s);
        }

        static void Finish(CoroutineState s)
        {
            s.done = true;
            coroutines.Remove(s);
        }

        static void RunCoroutines(CoroutineState.Phase phase)
        {
            foreach (CoroutineState s in coroutines.ToList())
            {
                if (s.done || s.phase != phase || s.lastFrame == Time.frameCount && phase == CoroutineState.Phase.Update) continue;
                if (s.waitUntil != null && !s.waitUntil()) continue;
                Advance(s);
            }
        }

        /// <summary>Moves the coroutine on until it yields something to wait for.</summary>
        static void Advance(CoroutineState s)
        {
            s.lastFrame = Time.frameCount;
            s.waitUntil = null;
            s.phase = CoroutineState.Phase.Update;
            while (!s.done)
            {
                IEnumerator top = s.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    LogException(e);
                    Finish(s);
                    return;
                }
                if (s.done) return;
                if (!more)
                {
                    s.stack.Pop();
                    if (s.stack.Count == 0) { Finish(s); return; }
                    continue;
                }
                object y = top.Current;
                if (y == null) return;
                if (y is WaitForSeconds)
                {
                    float until = Time.time + ((WaitForSeconds)y).seconds;
                    s.waitUntil = () => Time.time >= until;
                    return;
                }
                if (y is WaitForEndOfFrame) { s.phase = CoroutineState.Phase.EndOfFrame; return; }
                if (y is WaitForFixedUpdate) { s.phase = CoroutineState.Phase.Fixed; return; }
                if (y is Coroutine)
                {
                    CoroutineState other = ((Coroutine)y).state;
                    s.waitUntil = () => other.done;
                    return;
                }
                if (y is AsyncOperation)
                {
                    AsyncOperation op = (AsyncOperation)y;
                    s.waitUntil = () => op.isDone;
                    return;
                }
                if (y is IEnumerator)
                {
                    s.stack.Push((IEnumerator)y);
                    continue;
                }
                return;
            }
        }

        // ---- scenes and resources -------------------------------------------------------

        /// <summary>Registers the code that builds a scene's objects, as a scene file would hold them.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Unloads the current scene's objects and builds the named scene; its objects wake once all exist.</summary>
        public static void LoadScene(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been registered.");
            foreach (GameObject g in liveObjects.Where(o => !o.destroyed && o.transform.parent == null).ToList()) DestroyNow(g);
            var made = new List<GameObject>();
            List<GameObject> outer = built;
            built = made;
            buildDepth++;
            try { build(); }
            finally { buildDepth--; built = outer; }
            MakeLive(made);
        }

        internal static Object LoadResource(string path, Type type)
        {
            Object found;
            string key = type.Name + ":" + path;
            if (!loadedResources.TryGetValue(key, out found) || found == null)
            {
                found = resources == null ? null : resources.Load(path, type);
                loadedResources[key] = found;
            }
            return found;
        }

        internal static Object[] LoadAllResources(string path, Type type)
        {
            return resources == null ? new Object[0] : resources.LoadAll(path, type);
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }
}
