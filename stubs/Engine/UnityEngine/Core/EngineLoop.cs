// Stand-in for the engine's player loop: frames, messages by reflection, coroutines, deferred Destroy,
// the list of scene roots, Time and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>The objects without a parent that are in the scene (not assets). SceneManager builds on it.</summary>
    public static class SceneRegistry
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        public static IReadOnlyList<GameObject> Roots => roots.ToArray();
        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => roots.Remove(go);
        internal static int IndexOf(GameObject go) => roots.IndexOf(go);
        public static bool IsDontDestroyOnLoad(GameObject go) => go.transform.root.gameObject.dontDestroyOnLoad;
        /// <summary>Destroys at once every root not marked DontDestroyOnLoad (a scene change).</summary>
        public static void DestroySceneRoots()
        {
            foreach (GameObject go in roots.ToArray()) if (!go.dontDestroyOnLoad) Object.DestroyImmediate(go);
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name), out MethodInfo m)) return m;
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                        .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                cache[(type, name)] = m;
                return m;
            }
        }

        internal static void Call(MonoBehaviour mb, string name) => Send(mb, name, null, false);

        internal static void CallPlain(object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            try { m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        internal static bool Send(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null || !withArg && m.GetParameters().Length == 1) return false;
            try
            {
                object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); }
            catch (Exception e) { Debug.LogException(e, mb); }
            return true;
        }
    }

    /// <summary>The frame loop. A program calls Run (real time) or a test calls Step (one frame).</summary>
    public static class EngineLoop
    {
        enum Phase { Fixed, Update, EndOfFrame }

        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static volatile bool StopRequested;
        /// <summary>Called on the loop thread after each frame (the host pumps its command queue here).</summary>
        public static event Action AfterFrame;

        public static void Run()
        {
            StopRequested = false;
            double last = clock.Elapsed.TotalSeconds;
            while (!StopRequested)
            {
                int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
                double now = clock.Elapsed.TotalSeconds;
                Step((float)(now - last));
                last = now;
                double sleep = 1.0 / fps - (clock.Elapsed.TotalSeconds - now);
                if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
            }
        }

        public static void Step(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            // No FixedUpdate message is sent in this loop, unlike Unity, which calls FixedUpdate
            // zero or more times per frame on a fixed timestep. This phase runs once per frame,
            // and here it only resumes coroutines that wait on WaitForFixedUpdate.
            RunCoroutines(Phase.Fixed);
            List<MonoBehaviour> all = LiveBehaviours();
            foreach (MonoBehaviour mb in all)
                if (!mb.started && mb.isActiveAndEnabled) { mb.started = true; Messages.Call(mb, "Start"); }
            foreach (MonoBehaviour mb in all)
                if (mb.started && mb.isActiveAndEnabled) Messages.Call(mb, "Update");
            RunCoroutines(Phase.Update);
            foreach (MonoBehaviour mb in all)
                if (mb.started && mb.isActiveAndEnabled) Messages.Call(mb, "LateUpdate");
            RunCoroutines(Phase.EndOfFrame);
            RunDestroys();
            try { AfterFrame?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Steps frames of dt until the given seconds of game time have passed.</summary>
        public static void Advance(float seconds, float dt = 1f / 30)
        {
            for (float t = 0; t < seconds; t += dt) Step(dt);
        }

        public static void SendApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);
        public static void SendApplicationFocus(bool focused) => Broadcast("OnApplicationFocus", focused);
        static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.isActiveAndEnabled) Messages.Send(mb, message, arg, true);
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject root in SceneRegistry.Roots)
                foreach (Transform t in root.transform.SelfAndDescendants())
                    if (t.gameObject.activeInHierarchy)
                        foreach (Component c in t.gameObject.components)
                            if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        internal static void ScheduleDestroy(Object obj, float delay) => toDestroy.Add((obj, Time.time + delay));
        static void RunDestroys()
        {
            var due = toDestroy.Where(d => d.at <= Time.time).ToList();
            toDestroy.RemoveAll(d => d.at <= Time.time);
            foreach (var d in due) Object.DestroyImmediate(d.obj);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { Owner = owner, Root = routine, MethodName = name };
            c.Stack.Push(routine);
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Owner == (object)owner && match(c)) Finish(c);
        }
        internal static void StopCoroutinesOf(MonoBehaviour owner, string unused) => StopCoroutine(owner, c => true);

        static void Finish(Coroutine c)
        {
            c.Done = true;
            coroutines.Remove(c);
        }

        static void Resume(Coroutine c)
        {
            while (!c.Done)
            {
                IEnumerator top = c.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, c.Owner); Finish(c); return; }
                if (c.Done) return;
                if (!moved)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.Stack.Push(nested); continue; }
                c.Wait = y;
                c.WaitFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.ResumeAt = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            switch (c.Wait)
            {
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == Phase.Fixed && c.WaitFrame < Time.frameCount;
            }
            if (phase != Phase.Update || c.WaitFrame >= Time.frameCount) return false;
            switch (c.Wait)
            {
                case WaitForSeconds _: return Time.time >= c.ResumeAt;
                case Coroutine other: return other.Done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return true;
            }
        }

        static void RunCoroutines(Phase phase)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.Done) continue;
                bool ready;
                try { ready = Ready(c, phase); }
                catch (Exception e) { Debug.LogException(e, c.Owner); Finish(c); continue; }
                if (ready) Resume(c);
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            // deltaTime is the raw dt given to Step, with no timeScale and no maximumDeltaTime
            // cap, unlike Unity, which applies both.
            deltaTime = dt;
            // realtimeSinceStartup is the running sum of frame dt rather than a wall-clock
            // reading, unlike Unity. With Step(0.1f) called three times it reads 0.3, however long
            // the calls took.
            realtimeSinceStartup += dt;
            time += deltaTime;
        }
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Every log line goes through here; a program may replace it (default: standard output).</summary>
        public static Action<LogType, string> Sink = (type, msg) =>
        {
            lock (Console.Out) Console.Out.WriteLine(type == LogType.Log ? msg : "[" + type + "] " + msg);
        };
        public static void Log(object message) => Sink(LogType.Log, message?.ToString() ?? "Null");
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Sink(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogError(object message) => Sink(LogType.Error, message?.ToString() ?? "Null");
        public static void LogException(Exception exception) => Sink(LogType.Exception, exception.ToString());
        /// <summary>
        /// The context object is ignored in this stub, unlike Unity, which links the log entry to
        /// that object.
        /// </summary>
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0) { /* nothing is drawn */ }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0) { /* nothing is drawn */ }
    }
}
