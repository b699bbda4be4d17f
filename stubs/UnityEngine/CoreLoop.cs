// Stand-in for Unity's player loop, Time, coroutines and their yield instructions (Unity engine). The host and
// the tests run frames with PlayerLoop.Step/Run; each frame runs Start, FixedUpdate, Update, coroutines,
// Invoke timers, the other stand-ins' hooks (physics, audio), LateUpdate, end-of-frame coroutines and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = PlayerLoop.FrameTime;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 60f;
        public static event Action onFrameStart;
        public static event Action onAfterUpdate;
        public static event Action onReset;
        // Exceptions thrown by the game's messages: logged and kept, as Unity logs them and goes on.
        public static readonly List<Exception> exceptions = new List<Exception>();

        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<float, Action>> timers = new List<KeyValuePair<float, Action>>();

        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames && !Application.quitRequested; i++) Step();
        }

        public static void Step()
        {
            Time.frameCount++;
            // Each frame lasts exactly 1/60 second of scaled time in this stub, whatever the wall
            // clock does, whereas Unity measures deltaTime from the real time between frames.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += FrameTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            onFrameStart?.Invoke();
            SceneManagement.SceneManager.ProcessLoads();

            MonoBehaviour[] behaviours = Behaviours();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.started || !Running(mb)) continue;
                mb.started = true;
                if (Messages.Call(mb, "Start") is IEnumerator routine && Running(mb)) mb.StartCoroutine(routine);
            }
            // FixedUpdate runs exactly once per frame here, just before Update, whereas Unity runs
            // it on its own fixed step, so a Unity frame can have none or several.
            foreach (MonoBehaviour mb in behaviours) if (mb.started && Running(mb)) Messages.Call(mb, "FixedUpdate");
            foreach (MonoBehaviour mb in behaviours) if (mb.started && Running(mb)) Messages.Call(mb, "Update");

            foreach (Coroutine co in coroutines.ToArray()) if (co.ReadyAfterUpdate()) co.Advance();
            foreach (var timer in timers.ToArray())
            {
                if (timer.Key > Time.time) continue;
                timers.Remove(timer);
                Guard(timer.Value);
            }
            onAfterUpdate?.Invoke();
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started && Running(mb)) Messages.Call(mb, "LateUpdate");
            foreach (Coroutine co in coroutines.ToArray()) if (co.waiting is WaitForEndOfFrame && co.frame <= Time.frameCount) co.Advance();
            DestroyPending();
        }

        // Tests start from an empty world: every object destroyed, time and the other stand-ins reset.
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToArray()) if (go.transform.parent == null) Object.Destroy(go);
            DestroyPending();
            GameObject.all.Clear();
            coroutines.Clear();
            timers.Clear();
            exceptions.Clear();
            Time.time = Time.unscaledTime = Time.timeSinceLevelLoad = 0;
            Time.timeScale = 1;
            Application.quitRequested = false;
            SceneManagement.SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reload();
            onReset?.Invoke();
        }

        internal static void StartTimer(float seconds, Action action)
        {
            timers.Add(new KeyValuePair<float, Action>(Time.time + seconds, action));
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Report(e); }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            exceptions.Add(e);
            Console.Error.WriteLine(e);
        }

        private static bool Running(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enableCalled && mb.go.activeInHierarchy;
        }

        private static MonoBehaviour[] Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
            }
            return list.ToArray();
        }

        internal static void DestroyPending()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) go.PropagateActivation(false);
                foreach (GameObject g in go.Tree(true).Reverse().ToArray())
                {
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                    g.destroyed = true;
                    GameObject.all.Remove(g);
                }
                go.transform.SetParentRaw(null);
            }
            else if (o is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb && mb.go.activeInHierarchy) mb.Deactivate();
                DestroyComponent(c);
                c.go.components.Remove(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb.awoken) Messages.Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }
    }

    // Finds Unity messages by name on the most derived type, any accessibility, and calls them.
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        public static object Call(object target, string name, object arg = null)
        {
            int count = arg == null ? 0 : 1;
            MethodInfo m = Find(target.GetType(), name, count);
            if (m == null && arg != null) m = Find(target.GetType(), name, 0);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                PlayerLoop.Report(e);
                return null;
            }
        }

        private static MethodInfo Find(Type type, string name, int count)
        {
            var key = (type, name, count);
            if (cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == count && !m.IsGenericMethod)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            cache[key] = found;
            return found;
        }
    }

    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal int frame;
        private float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Runs(IEnumerator routine)
        {
            return stack.Contains(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
            PlayerLoop.coroutines.Remove(this);
        }

        internal bool ReadyAfterUpdate()
        {
            if (done || frame >= Time.frameCount) return false;
            switch (waiting)
            {
                case null: return true;
                case WaitForEndOfFrame _: return false;
                case WaitForSeconds w: return Time.time >= resumeAt;
                case WaitForSecondsRealtime w: return Time.unscaledTime >= resumeAt;
                case WaitUntil w: return w.predicate();
                case WaitWhile w: return !w.predicate();
                case AsyncOperation op: return op.isDone;
                case Coroutine co: return co.done;
                // WaitForFixedUpdate has no case of its own and falls through to here, so it
                // resumes after Update like a plain null yield, whereas Unity resumes it after the
                // next FixedUpdate.
                default: return true;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    PlayerLoop.Report(e);
                    Stop();
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waiting = current;
                frame = Time.frameCount;
                if (current is WaitForSeconds ws) resumeAt = Time.time + ws.seconds;
                if (current is WaitForSecondsRealtime wr) resumeAt = Time.unscaledTime + wr.seconds;
                if (current is WaitUntil wu && wu.predicate()) continue;
                if (current is WaitWhile ww && !ww.predicate()) continue;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public sealed class WaitWhile : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        /// <summary>
        /// Progress is a fixed 0.5 until the operation is done, whereas Unity reports the
        /// operation's actual progress.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0.5f; } }
        public event Action<AsyncOperation> completed;

        protected internal void SetDone()
        {
            if (isDone) return;
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
