// Stand-in for Unity's player loop and scene manager (UnityEngine, UnityEngine.SceneManagement): a fixed 1/30 s
// frame running the script messages, coroutines, physics, destroys and scene switches; plus Time and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public interface IKeyedEventSource { void FireKeyedEvent(string name, string stringValue, int intValue); }

    public static class Engine
    {
        /// <summary>
        /// Every frame advances exactly this much unscaled time, where Unity measures the real time
        /// a frame took, so Time.deltaTime is always FrameTime x timeScale here.
        /// </summary>
        internal const float FrameTime = 1f / 30f;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>();
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
        static List<Action> next = new List<Action>();
        static string pendingScene;
        static bool sendPause, inEndOfFrame;
        static int building, buildingPrefab;
        internal static string activeScene = "";
        static double fixedAccum, clock, realClock;

        public static event Action AfterCoroutines;
        public static bool Quitting { get; internal set; }
        internal static int FrameCount { get; private set; }
        internal static bool Building => building > 0;
        internal static bool BuildingPrefab => buildingPrefab > 0;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterPrefab(string path, Action<GameObject> build) => prefabs[path] = build;

        public static void Init(string persistentDataPath, string dataPath, bool editor)
        {
            Application.persistentDataPath = persistentDataPath.Replace('\\', '/').TrimEnd('/');
            Application.dataPath = dataPath.Replace('\\', '/').TrimEnd('/');
            Application.platform = editor ? RuntimePlatform.WindowsEditor : RuntimePlatform.WindowsPlayer;
            System.IO.Directory.CreateDirectory(Application.persistentDataPath);
            PlayerPrefs.Load();
        }

        public static void Start(string firstScene)
        {
            LoadNow(firstScene);
            sendPause = true;
        }

        public static void Frame()
        {
            FrameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            clock += (double)FrameTime * Time.timeScale;
            realClock += FrameTime;
            Time.time = (float)clock;
            Time.unscaledTime = (float)realClock;
            var acts = next; next = new List<Action>();
            foreach (Action a in acts) Guard(a);
            SceneManager.Tick();
            if (sendPause) { sendPause = false; SendApplicationPause(false); }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.awoken && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
            fixedAccum += Time.deltaTime;
            float dt = Time.deltaTime;
            // No maximum step time caps the catch-up as in Unity. At timeScale 1 the 1/30 s frame
            // against the 0.02 s step gives one FixedUpdate and Physics2D step, then two, then
            // two, as the remainder carries over.
            while (fixedAccum >= Time.fixedDeltaTime)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.deltaTime = dt;
            }
            Broadcast("Update");
            RunRoutines(false);
            if (AfterCoroutines != null) Guard(AfterCoroutines);
            Broadcast("LateUpdate");
            Renderer.UpdateVisibility();
            // OnGUI is called once per frame, where Unity calls it once or more per frame, for
            // each GUI event.
            Broadcast("OnGUI");
            GUI.EndFrame();
            inEndOfFrame = true;
            RunRoutines(true);
            inEndOfFrame = false;
            foreach (var d in doomed.ToArray())
                if (d.due <= Time.time) { doomed.Remove(d); DestroyNow(d.obj); }
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadNow(s); }
        }

        public static void Shutdown()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.isActiveAndEnabled) Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.awoken && mb.isActiveAndEnabled) Call(mb, "OnApplicationPause", paused);
        }

        public static void NextFrame(Action a) => next.Add(a);

        public static List<GameObject> RootObjects() => roots.FindAll(g => !g.destroyed);

        // ---- scenes ----
        internal static void RequestScene(string name) => pendingScene = name;
        internal static void LoadNow(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("no scene named '" + name + "' is registered");
                return;
            }
            foreach (GameObject g in roots.ToArray()) if (!g.keep) DestroyNow(g);
            doomed.RemoveAll(d => d.obj.destroyed);
            activeScene = name;
            Console.WriteLine("[scene] " + name);
            int first = roots.Count;
            building++;
            try { build(); } finally { building--; }
            foreach (GameObject g in roots.GetRange(first, roots.Count - first).ToArray()) AwakeTree(g);
        }

        internal static GameObject BuildPrefab(string path)
        {
            buildingPrefab++; building++;
            try
            {
                var root = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                if (prefabs.TryGetValue(path, out var build)) build(root);
                return root;
            }
            finally { buildingPrefab--; building--; }
        }

        internal static void AddRoot(GameObject g) { if (!g.template && !roots.Contains(g)) roots.Add(g); }
        internal static void RemoveRoot(GameObject g) => roots.Remove(g);

        // ---- components ----
        internal static void Register(MonoBehaviour mb) => behaviours.Add(mb);

        internal static void AwakeOne(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void AwakeTree(GameObject root)
        {
            if (root.template) return;
            foreach (GameObject g in root.Tree())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb) AwakeOne(mb);
        }

        // the object's active-in-hierarchy state flipped: OnEnable/Awake or OnDisable down the active part of its tree
        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            if (g.template || Building) return;
            foreach (Component c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (nowActive)
                {
                    if (!mb.awoken) AwakeOne(mb);
                    else if (mb.enabled) Call(mb, "OnEnable");
                }
                else
                {
                    if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform t in g.tr.children.ToArray())
                if (t.gameObject.activeSelf && t.gameObject.activeInHierarchy == nowActive) ActiveChanged(t.gameObject, nowActive);
        }

        internal static void ScheduleDestroy(Object o, double delay) => doomed.Add((o, Time.time + delay));

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) { g.SetActive(false); }
                foreach (GameObject x in new List<GameObject>(g.Tree()))
                    foreach (Component c in x.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                foreach (GameObject x in new List<GameObject>(g.Tree()))
                {
                    foreach (Component c in x.components) Gone(c);
                    x.destroyed = true;
                }
                if (g.tr.parentT != null) g.tr.parentT.children.Remove(g.tr); else roots.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.isActiveAndEnabled) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                }
                Gone(c);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Gone(Component c)
        {
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); behaviours.Remove(mb); }
            c.destroyed = true;
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var r)) return r;
            var l = new List<MethodInfo>();
            for (Type b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(Behaviour) && b != typeof(Component); b = b.BaseType)
                foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) l.Add(m);
            return methods[(t, name)] = l.ToArray();
        }

        internal static MethodInfo FindMethod(Type t, string name, bool withArg)
        {
            MethodInfo zero = null, one = null;
            foreach (MethodInfo m in Methods(t, name))
                if (m.GetParameters().Length == 0) zero = zero ?? m; else one = one ?? m;
            return withArg ? one ?? zero : zero ?? one;
        }

        internal static bool Call(MonoBehaviour mb, string name) => Invoke(mb, name, null, false);
        internal static bool Call(MonoBehaviour mb, string name, object arg) => Invoke(mb, name, arg, true);

        static bool Invoke(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, hasArg);
            if (m == null) return false;
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                if (arg != null && !pt.IsInstanceOfType(arg)) return false;
                args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try
            {
                object r = m.Invoke(mb, args);
                if (r is IEnumerator e && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException); }
            return true;
        }

        internal static void LogException(Exception e) => Console.Out.WriteLine(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);

        static void Guard(Action a) { try { a(); } catch (Exception e) { LogException(e); } }

        static void Broadcast(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.awoken && mb.started && mb.isActiveAndEnabled) Call(mb, name);
        }

        // a message that no script takes is an error
        internal static void Send(IList<GameObject> targets, string name, object value)
        {
            bool any = false;
            foreach (GameObject g in targets)
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed && Invoke(mb, name, value, value != null)) any = true;
            if (!any) Debug.LogError("SendMessage " + name + ": no active script takes it");
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e)
        {
            var c = new Coroutine { owner = mb };
            c.stack.Push(e);
            mb.routines.Add(c);
            routines.Add(c);
            Step(c);
            return c;
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.wait is WaitForEndOfFrame) return endOfFrame && (c.frame < FrameCount || !c.eof);
            if (endOfFrame) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.until;
                case Coroutine o: return o.done;
                case AsyncOperation op: return op.isDone;
                default: return c.frame < FrameCount;
            }
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
                if (!c.done && Ready(c, endOfFrame)) Step(c);
            routines.RemoveAll(c => c.done);
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); c.Stop(); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.Stop(); return; }
                    continue;
                }
                object w = top.Current;
                if (w is IEnumerator inner) { c.stack.Push(inner); continue; }
                c.wait = w;
                c.frame = FrameCount;
                c.eof = inEndOfFrame;
                if (w is WaitForSeconds ws) c.until = Time.time + ws.seconds;
                return;
            }
        }

        // ---- deserialiser stand-in for project components landing on placeholders ----
        internal static void Fill(Component c)
        {
            foreach (FieldInfo f in Object.AllFields(c.GetType()))
            {
                if (f.IsStatic || f.IsInitOnly || f.DeclaringType.Assembly == typeof(GameObject).Assembly) continue;
                bool shown = f.IsPublic ? !f.IsDefined(typeof(HideInInspector)) && !f.IsDefined(typeof(NonSerializedAttribute)) : f.IsDefined(typeof(SerializeField));
                if (!shown || f.GetValue(c) != null) continue;
                Type t = f.FieldType;
                object v = null;
                // Empty strings, arrays and lists and new serializable objects match what Unity's
                // serializer gives an unset field. The branches below that build a new child
                // GameObject, Transform or component (or a new engine object) for an unset
                // reference differ from Unity, where an unassigned reference stays null.
                if (t == typeof(string)) v = "";
                else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                else if (t == typeof(GameObject)) v = new GameObject(f.Name, c.transform);
                else if (t == typeof(Transform)) v = new GameObject(f.Name, c.transform).tr;
                else if (GameObject.CanAdd(t)) v = new GameObject(f.Name, c.transform).GetComponent(t);
                else if (typeof(Object).IsAssignableFrom(t) && GameObject.IsEngineType(t) && !t.IsAbstract) { var a = (Object)Activator.CreateInstance(t, true); a.name = f.Name; v = a; }
                else if (t.IsClass && Object.Serial(t) && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(t);
                if (v != null) f.SetValue(c, v);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Debug
    {
        /// <summary>
        /// Log, LogWarning and LogError print the same plain line with no severity mark, where
        /// Unity keeps the three levels apart.
        /// </summary>
        public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Console.Out.WriteLine(message ?? "Null");
        public static void LogError(object message) => Console.Out.WriteLine(message ?? "Null");
        public static void LogException(Exception e) => Engine.LogException(e);
        /// <summary>
        /// DrawLine and DrawRay draw nothing, where Unity draws the line in the editor's Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float prog;
        internal bool done;
        public bool allowSceneActivation = true;
        public bool isDone => done;
        public float progress => prog;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;
        public string name => sceneName;
    }

    public static class SceneManager
    {
        static readonly List<(AsyncOperation op, string scene)> loads = new List<(AsyncOperation, string)>();

        public static Scene GetActiveScene() => new Scene { sceneName = Engine.activeScene };
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            loads.Add((op, sceneName));
            return op;
        }

        // each frame an async load moves on: 0.9 once "loaded", then activation when allowed
        internal static void Tick()
        {
            foreach (var l in loads.ToArray())
            {
                // Progress jumps straight to 0.9 on the first Tick after the request. The scene is
                // built on the next Tick that finds activation allowed, so a load asked for in
                // frame N is done at the start of frame N+2 at the earliest. In Unity the load
                // takes as long as the real loading and progress rises in steps.
                if (l.op.prog < 0.9f) { l.op.prog = 0.9f; continue; }
                if (!l.op.allowSceneActivation) continue;
                loads.Remove(l);
                Engine.LoadNow(l.scene);
                l.op.prog = 1;
                l.op.done = true;
            }
        }
    }
}
