// Stand-in for UnityEngine (the engine): the player loop — Host (the host-facing frame driver), the
// script messages called by name, coroutines, Time, Input and the Animator's animation events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;
        public static event Action Tick;
        public static event Action Resetting;
        static bool tapNext;
        static string resourcesPath;

        public static string ResourcesPath
        {
            get { return resourcesPath ?? (resourcesPath = FindResources(Directory.GetCurrentDirectory()) ?? FindResources(AppContext.BaseDirectory)); }
            set { resourcesPath = value; }
        }

        static string FindResources(string dir)
        {
            for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, "src", "Resources");
                if (Directory.Exists(p)) return p;
            }
            return null;
        }

        // Marks a hierarchy as a prefab asset: never awakened or updated, not found, kept across loads.
        public static GameObject Prefab(GameObject go)
        {
            go.asset = true;
            return go;
        }

        public static void Tap() { tapNext = true; }

        // The app leaving (true) or coming back (false): OnApplicationPause on every awoken, live behaviour.
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in Engine.behaviours.ToArray())
                if (b.awoken && Engine.Alive(b)) Engine.Send(b, b.Msg.OnApplicationPause, paused);
        }

        public static void Wait(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
            for (int i = 0; i < n; i++) Frame();
        }

        public static void Frame()
        {
            Time.Advance();
            Input.tap = tapNext;
            tapNext = false;
            SceneManager.ApplyPending();

            MonoBehaviour[] all = Engine.behaviours.ToArray();
            foreach (MonoBehaviour b in all) if (!b.started) Engine.EnsureStarted(b);
            // FixedUpdate runs exactly once per frame here; Unity runs it zero or more times per
            // frame to follow a fixed time step.
            foreach (MonoBehaviour b in all) Engine.Run(b, b.Msg.FixedUpdate);
            foreach (MonoBehaviour b in all) Engine.Run(b, b.Msg.Update);
            Engine.RunCoroutines();
            Engine.RunAnimationEvents();
            if (Tick != null)
                foreach (Action a in Tick.GetInvocationList())
                {
                    try { a(); }
                    catch (Exception e) { Engine.LogException(e); }
                }
            foreach (MonoBehaviour b in all) Engine.Run(b, b.Msg.LateUpdate);
            Engine.RunDestroys();
            Input.tap = false;
        }

        // A fresh launch: every object dropped without callbacks, clocks at 0, prefs reloaded from file.
        public static void Reset()
        {
            foreach (GameObject go in Engine.objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            Engine.objects.Clear();
            Engine.behaviours.Clear();
            Engine.coroutines.Clear();
            Engine.destroys.Clear();
            Engine.animEvents.Clear();
            Engine.pendingAwake.Clear();
            Engine.loading = false;
            SceneManager.Clear();
            Time.Clear();
            Input.tap = false;
            tapNext = false;
            PlayerPrefs.Drop();
            if (Resetting != null) Resetting();
        }
    }

    // The plug-ins' calls queued for the next frame, run at Host.Tick in order; dropped on Host.Reset.
    internal sealed class NextFrame
    {
        readonly List<Action> pending = new List<Action>();

        internal NextFrame()
        {
            Host.Tick += () =>
            {
                Action[] now = pending.ToArray();
                pending.Clear();
                foreach (Action a in now) a();
            };
            Host.Resetting += pending.Clear;
        }

        internal void Add(Action a) { pending.Add(a); }
    }

    // The callbacks a MonoBehaviour type has, found by name (private ones and base classes' too).
    internal sealed class Messages
    {
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
        static readonly Dictionary<string, MethodInfo> byName = new Dictionary<string, MethodInfo>();
        internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationPause;

        internal static Messages Of(Type t)
        {
            Messages m;
            if (cache.TryGetValue(t, out m)) return m;
            m = new Messages
            {
                Awake = Find(t, "Awake", 0), OnEnable = Find(t, "OnEnable", 0), Start = Find(t, "Start", 0),
                Update = Find(t, "Update", 0), LateUpdate = Find(t, "LateUpdate", 0), FixedUpdate = Find(t, "FixedUpdate", 0),
                OnDisable = Find(t, "OnDisable", 0), OnDestroy = Find(t, "OnDestroy", 0),
                OnApplicationPause = Find(t, "OnApplicationPause", 1),
            };
            cache[t] = m;
            return m;
        }

        internal static MethodInfo Find(Type t, string name, int args)
        {
            string key = t.AssemblyQualifiedName + ":" + name + ":" + args;
            MethodInfo found;
            if (byName.TryGetValue(key, out found)) return found;
            for (Type k = t; k != null && k != typeof(MonoBehaviour) && found == null; k = k.BaseType)
                foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == args) { found = m; break; }
            byName[key] = found;
            return found;
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        internal static readonly List<AnimEvent> animEvents = new List<AnimEvent>();
        internal static readonly List<Component> pendingAwake = new List<Component>();
        internal static bool loading;
        internal static int buildingScene = -1;

        internal sealed class AnimEvent
        {
            internal Animator animator;
            internal double due;
            internal string[] methods;
        }

        internal static int SceneForNew() { return loading ? buildingScene : SceneManager.GetActiveScene().buildIndex; }

        internal static bool Alive(Behaviour b) { return !b.destroyed && b.isEnabled && b.go.activeInHierarchy; }

        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            List<string> lines = new List<string>();
            foreach (string l in (e.StackTrace ?? "").Split('\n'))
                if (lines.Count < 4 && !l.Contains("System.Reflection") && !l.Contains("InvokeStub_")) lines.Add(l.TrimEnd());
            string stack = string.Join("\n", lines);
            Debug.LogError(e.GetType().Name + ": " + e.Message + (stack.Length > 0 ? "\n" + stack : ""));
        }

        internal static object Send(MonoBehaviour b, MethodInfo m, params object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : args); }
            catch (Exception e) { LogException(e); return null; }
        }

        // SendMessage-like: the method on every MonoBehaviour of go that has it.
        internal static void SendByName(GameObject go, string method)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour m && !m.destroyed) Send(m, Messages.Find(m.GetType(), method, 0));
        }

        internal static void Awaken(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            MonoBehaviour m = c as MonoBehaviour;
            if (m == null) return;
            Send(m, m.Msg.Awake);
            if (Alive(m)) Send(m, m.Msg.OnEnable);
        }

        internal static void AwakePending()
        {
            Component[] list = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (Component c in list)
                if (!c.destroyed && !c.awoken && c.go.activeInHierarchy) Awaken(c);
        }

        internal static void EnsureStarted(MonoBehaviour b)
        {
            if (b.started || !b.awoken || !Alive(b)) return;
            b.started = true;
            if (Send(b, b.Msg.Start) is IEnumerator routine && Alive(b)) b.StartCoroutine(routine);
        }

        internal static void Run(MonoBehaviour b, MethodInfo m)
        {
            if (m == null || !Alive(b)) return;
            if (!b.started) EnsureStarted(b);
            if (b.started && Alive(b)) Send(b, m);
        }

        // Called after go's own active flag or parent changed; before = its activeInHierarchy before.
        internal static void ActivityChanged(GameObject go, bool before)
        {
            bool after = go.activeInHierarchy;
            if (before == after || loading) return;
            if (after) Activate(go);
            else Deactivate(go, true);
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || !go.activeInHierarchy) continue;
                if (!c.awoken) Awaken(c);
                else if (c is MonoBehaviour m && m.isEnabled) Send(m, m.Msg.OnEnable);
            }
            foreach (Transform t in go.transform.children.ToArray())
                if (t.go.selfActive && go.activeInHierarchy) Activate(t.go);
        }

        // The subtree leaves the active hierarchy (or is destroyed): OnDisable, coroutines stopped.
        static void Deactivate(GameObject go, bool root)
        {
            if (!root && !go.selfActive) return;
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || !b.awoken) continue;
                if (b.isEnabled)
                {
                    if (b is MonoBehaviour m) Send(m, m.Msg.OnDisable);
                    b.EngineDisabled();
                }
                if (b is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (Transform t in go.transform.children.ToArray()) Deactivate(t.go, false);
        }

        static void StopCoroutines(MonoBehaviour m)
        {
            foreach (Coroutine co in coroutines) if (co.owner == m) co.done = true;
        }

        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object y = top.Current;
                co.resumeFrame = Time.frameCount + 1;
                co.resumeTime = 0;
                co.waitFor = null;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                // Any yielded value other than a nested IEnumerator, WaitForSeconds or a Coroutine
                // resumes on the next frame here. In Unity, yield instructions such as
                // WaitForEndOfFrame or WaitForFixedUpdate have their own timing.
                if (y is WaitForSeconds w) co.resumeTime = Time.Now + w.seconds;
                else if (y is Coroutine c) co.waitFor = c;
                return;
            }
        }

        internal static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || Time.frameCount < co.resumeFrame || Time.Now < co.resumeTime - 1e-9) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                if (co.owner.destroyed) { co.done = true; continue; }
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void ScheduleAnimation(Animator a, float length, string[] methods)
        {
            animEvents.Add(new AnimEvent { animator = a, due = Time.Now + length, methods = methods });
        }

        internal static void RunAnimationEvents()
        {
            foreach (AnimEvent e in animEvents.ToArray())
            {
                if (e.due > Time.Now + 1e-9 || !animEvents.Remove(e)) continue;
                foreach (string method in e.methods)
                {
                    if (!Alive(e.animator)) break;
                    // A method that no script on the object has is skipped silently here; Unity
                    // logs an error that the animation event has no receiver.
                    SendByName(e.animator.go, method);
                }
            }
        }

        internal static void RunDestroys()
        {
            bool any = false;
            while (true)
            {
                int i = destroys.FindIndex(d => d.Value <= Time.Now + 1e-9);
                if (i < 0) break;
                Object o = destroys[i].Key;
                destroys.RemoveAt(i);
                DestroyNow(o);
                any = true;
            }
            if (any)
            {
                objects.RemoveAll(o => o.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go, true);
                SendDestroy(go);
                go.transform.AttachTo(null);
                MarkDestroyed(go);
            }
            else if (o is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is Behaviour b && b.awoken && b.isEnabled && c.go.activeInHierarchy)
                {
                    if (b is MonoBehaviour m0) Send(m0, m0.Msg.OnDisable);
                    b.EngineDisabled();
                }
                if (c is MonoBehaviour m)
                {
                    StopCoroutines(m);
                    if (m.awoken) Send(m, m.Msg.OnDestroy);
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour m && m.awoken && !m.destroyed)
                {
                    StopCoroutines(m);
                    Send(m, m.Msg.OnDestroy);
                }
            foreach (Transform t in go.transform.children.ToArray()) SendDestroy(t.go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform t in go.transform.children) MarkDestroyed(t.go);
        }
    }

    public static class Time
    {
        static double t, unscaled;
        static double levelStart;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float time { get { return (float)t; } }
        public static float unscaledTime { get { return (float)unscaled; } }
        public static float timeSinceLevelLoad { get { return (float)(t - levelStart); } }
        internal static double Now { get { return t; } }

        internal static void Advance()
        {
            // Every frame advances exactly FrameTime (1/60 s) of unscaled time here, with
            // deltaTime equal to FrameTime times timeScale; Unity measures the real time between
            // frames. With timeScale 0.5, each frame adds about 0.00833 s to Time.time.
            deltaTime = Host.FrameTime * timeScale;
            unscaledDeltaTime = Host.FrameTime;
            t += deltaTime;
            unscaled += Host.FrameTime;
            frameCount++;
        }
        internal static void LevelLoaded() { levelStart = t; }
        internal static void Clear()
        {
            t = unscaled = levelStart = 0;
            deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    // One-frame input: a tap raised by Host.Tap() is seen during the next frame only.
    public static class Input
    {
        internal static bool tap;
        public static int touchCount { get { return tap ? 1 : 0; } }
        /// <summary>
        /// Only button 0 ever reads as pressed here, and only during the frame after Host.Tap;
        /// Unity reports every mouse button from real input.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && tap; }
    }

    // Animation events registered by the host (AddEvent) fire after the clip's length of game time
    // when their trigger is set on an enabled animator of an active object; other parameters drive
    // nothing here.
    public class Animator : Behaviour
    {
        sealed class Clip
        {
            internal float length;
            internal string[] methods;
        }

        Dictionary<string, Clip> events = new Dictionary<string, Clip>();

        public void AddEvent(string trigger, float length, params string[] methods)
        {
            events[trigger] = new Clip { length = length, methods = methods };
        }

        public void SetTrigger(string name)
        {
            if (destroyed || !isEnabled || !go.activeInHierarchy) return;
            Clip clip;
            if (events.TryGetValue(name, out clip)) Engine.ScheduleAnimation(this, clip.length, clip.methods);
        }
        /// <summary>
        /// These do nothing here. SetTrigger schedules its events at once, so ResetTrigger cannot
        /// cancel them, whereas in Unity a trigger stays set until a transition consumes it and
        /// ResetTrigger clears it before that.
        /// </summary>
        public void ResetTrigger(string name) { }
        public void SetBool(string name, bool value) { }

        internal override void EngineDisabled()
        {
            Engine.animEvents.RemoveAll(e => e.animator == this);
        }
    }
}
