// Stand-in for the Unity engine's player loop: scene objects, the life cycle (Awake, OnEnable,
// Start, FixedUpdate, Update, OnDisable), coroutines, Invoke, scene loading and time. The host
// program and the tests drive it; the game's scripts never call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<int, Action> buildList = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<Component> deferred;
        static int pendingScene = -1;
        internal static AsyncOperation pendingAsync;

        internal static float time, fixedTime, deltaTime;
        internal static bool inFixed;
        internal static float timeScale = 1f;
        public const float FrameTime = 1f / 60f;
        public static int frameCount { get; private set; }
        public static int activeScene { get; private set; } = -1;

        /// <summary>Every game object of the loaded scenes, in creation order.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        public static void RegisterScene(int buildIndex, Action build) { buildList[buildIndex] = build; }

        public static void DeclareLayer(int layer, string name) { LayerMask.names[layer] = name; }

        /// <summary>Takes an object and its children out of the scene: an asset to instantiate.</summary>
        public static GameObject Prefab(GameObject root)
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.inScene = false;
                objects.Remove(t.gameObject);
                foreach (Component c in t.gameObject.components)
                {
                    components.Remove(c);
                    deferred?.Remove(c);
                }
            }
            return root;
        }

        /// <summary>Loads a scene at once: the old scene's objects (but DontDestroyOnLoad ones) go,
        /// the new one is built, and then woken in creation order as a loaded scene file is.</summary>
        public static void LoadScene(int buildIndex)
        {
            if (!buildList.TryGetValue(buildIndex, out Action build))
                throw new ArgumentException("Scene " + buildIndex + " is not in the build list");
            foreach (GameObject go in objects.ToArray())
                if (!go.transform.root.gameObject.dontDestroy && go.transform.parent == null) DestroyObject(go);
            activeScene = buildIndex;
            deferred = new List<Component>();
            try { build(); }
            finally
            {
                List<Component> wake = deferred;
                deferred = null;
                foreach (Component c in wake) Activate(c);
            }
        }

        internal static void RequestLoad(int buildIndex) { pendingScene = buildIndex; }

        /// <summary>Runs an outside service's callback on the next frame, whatever the time scale.</summary>
        internal static void NextFrame(Action action) { nextFrame.Add(action); }

        /// <summary>Destroys everything, DontDestroyOnLoad objects too, and resets time, input and
        /// the ad service: a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null) DestroyObject(go);
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            nextFrame.Clear();
            pendingScene = -1;
            pendingAsync = null;
            time = fixedTime = deltaTime = 0;
            timeScale = 1;
            frameCount = 0;
            activeScene = -1;
            AudioListener.volume = 1;
            Input.Clear();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            ConsoliAds.Reset();
        }

        /// <summary>Runs frames for that many seconds of real time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>One frame: Start, fixed steps, Update, coroutines, Invoke, then a scene load.</summary>
        public static void Frame()
        {
            frameCount++;
            RunStarts();
            // Each frame lasts exactly FrameTime times timeScale, whereas Unity's deltaTime
            // follows how long the real frame took.
            deltaTime = FrameTime * timeScale;
            time += deltaTime;
            while (timeScale > 0 && fixedTime + Time.fixedDeltaTime <= time)
            {
                fixedTime += Time.fixedDeltaTime;
                inFixed = true;
                try { Broadcast("FixedUpdate"); }
                finally { inFixed = false; }
            }
            Broadcast("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.stopped) continue;
                if (frameCount >= c.resumeFrame && time >= c.resumeAt) Step(c);
            }
            coroutines.RemoveAll(c => c.done || c.stopped);
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.at > time || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (i.owner.gameObject.activeInHierarchy) Call(i.owner, i.method, null);
            }
            foreach (Action action in nextFrame.ToArray())
            {
                nextFrame.Remove(action);
                action();
            }
            if (pendingAsync != null)
            {
                if (pendingAsync.progress < 0.9f) pendingAsync.progress = 0.9f;
                else if (pendingAsync.allowSceneActivation)
                {
                    AsyncOperation op = pendingAsync;
                    pendingAsync = null;
                    LoadScene(op.buildIndex);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                pendingScene = -1;
                LoadScene(scene);
            }
        }

        /// <summary>The app leaves the screen: every active script gets OnApplicationPause(true).</summary>
        public static void Pause()
        {
            foreach (Component c in components.ToArray())
                if (c.onEnabled) Call(c, "OnApplicationPause", true);
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Component c in components.ToArray())
                {
                    if (!c.onEnabled || c.started) continue;
                    c.started = true;
                    any = true;
                    Call(c, "Start", null);
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (Component c in components.ToArray())
                if (c.onEnabled && c.started) Call(c, message, null);
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            ComponentAdded(go.components[0]);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!c.go.inScene) return;
            components.Add(c);
            if (deferred != null) deferred.Add(c);
            else Activate(c);
        }

        /// <summary>Awake (once) then OnEnable, when the object is active in the hierarchy.</summary>
        internal static void Activate(Component c)
        {
            if (c.destroyed || !c.go.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake", null);
            }
            if (!(c is Behaviour b) || b.enabled) Enable(c);
        }

        internal static void Enable(Component c)
        {
            if (c.onEnabled || c.destroyed || !c.go.activeInHierarchy) return;
            c.onEnabled = true;
            Call(c, "OnEnable", null);
        }

        internal static void Disable(Component c)
        {
            if (!c.onEnabled) return;
            c.onEnabled = false;
            Call(c, "OnDisable", null);
        }

        /// <summary>An object's activeInHierarchy changed: wake or switch off it and its children.</summary>
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (!go.inScene || deferred != null) return;
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                GameObject g = t.gameObject;
                if (g != go && !g.activeSelf) continue;
                if (nowActive && !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (nowActive) Activate(c);
                    else
                    {
                        Disable(c);
                        StopOwnedBy(c);
                    }
                }
            }
        }

        static void StopOwnedBy(Component c)
        {
            foreach (Coroutine r in coroutines) if (r.owner == c) r.stopped = true;
            invokes.RemoveAll(i => i.owner == c);
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) ActiveChanged(go, false);
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                foreach (Component c in t.gameObject.components)
                {
                    if (c.awoken) Call(c, "OnDestroy", null);
                    StopOwnedBy(c);
                    components.Remove(c);
                    c.destroyed = true;
                }
                objects.Remove(t.gameObject);
                t.gameObject.destroyed = true;
            }
            go.transform.SetParent(null, true);
        }

        internal static void RemoveComponent(Component c)
        {
            Disable(c);
            StopOwnedBy(c);
            c.go.components.Remove(c);
            components.Remove(c);
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = name };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (!more) { c.done = true; return; }
            object y = c.routine.Current;
            c.resumeFrame = frameCount + 1;
            // Only WaitForSeconds waits beyond the next frame; any other yielded value, such as a
            // nested coroutine, WaitUntil or WaitForEndOfFrame, resumes on the next frame after
            // Update, whereas Unity waits for that coroutine to finish, for the condition to hold,
            // or for the end of the current frame.
            c.resumeAt = y is WaitForSeconds w ? time + w.seconds : 0;
        }

        /// <summary>A message: the named method, public or private, called with its argument if it takes one.</summary>
        internal static void Call(Component target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return;
            int n = m.GetParameters().Length;
            if (n > 1 || (n == 1 && arg == null && m.GetParameters()[0].ParameterType.IsValueType)) return;
            try { m.Invoke(target, n == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        /// <summary>As in the engine, an exception in a script is logged and the frame goes on.</summary>
        static void LogException(Exception e)
        {
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        /// <summary>A finger on the screen: Input.touches and mousePosition, and a pointer down on
        /// every active IPointerDownHandler when the touch begins.</summary>
        public static void Touch(float x, float y)
        {
            bool began = Input.touchCount == 0;
            Input.Set(new Vector2(x, y));
            if (began) Pointer(true);
        }

        public static void Release()
        {
            if (Input.touchCount == 0) return;
            Input.Clear();
            Pointer(false);
        }

        static void Pointer(bool down)
        {
            // Every enabled IPointerDownHandler or IPointerUpHandler gets the event wherever the
            // pointer is, whereas Unity's EventSystem sends it only to the object its raycasters
            // find under the pointer.
            var data = new EventSystems.PointerEventData { pointerId = 0, position = Input.mousePosition };
            foreach (Component c in components.ToArray())
            {
                if (!c.onEnabled) continue;
                if (down && c is EventSystems.IPointerDownHandler d) d.OnPointerDown(data);
                if (!down && c is EventSystems.IPointerUpHandler u) u.OnPointerUp(data);
            }
        }
    }
}
