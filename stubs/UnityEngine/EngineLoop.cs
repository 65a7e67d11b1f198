// Stand-in for the Unity engine (UnityEngine): the player loop. Runs the MonoBehaviour life
// cycle (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke
// and deferred Destroy, one frame per Tick, as the Unity player does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// No FixedUpdate message is ever sent in this stub, unlike Unity, which calls FixedUpdate on
    /// MonoBehaviours at a fixed timestep; Tick runs only Start, Update, coroutines, Invoke,
    /// LateUpdate and the end-of-frame and destroy steps.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        static readonly List<MonoBehaviour> sAwake = new List<MonoBehaviour>();
        static readonly List<Object> sDestroy = new List<Object>();
        static readonly List<(float at, Action action)> sTimers = new List<(float, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Raised once a frame after Update (tweens run here).</summary>
        public static event Action Frame;

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Tick(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt * Time.timeScale;
            Time.unscaledTime += dt;
            Time.frameCount++;
            foreach (var mb in Live())
                if (!mb.mStarted) { mb.mStarted = true; Call(mb, "Start", null, false); }
            foreach (var mb in Live()) if (mb.mStarted) Call(mb, "Update", null, false);
            foreach (var mb in sAwake.ToArray())
            {
                foreach (var co in mb.mCoroutines.ToArray()) if (co.Ready()) co.Step();
                foreach (var inv in mb.mInvokes.ToArray())
                {
                    if (inv.at > Time.time || !mb.mInvokes.Contains(inv)) continue;
                    mb.mInvokes.Remove(inv);
                    if (inv.repeat >= 0) mb.mInvokes.Add((inv.name, Time.time + inv.repeat, inv.repeat));
                    if (mb.gameObject.activeInHierarchy || inv.repeat < 0) Call(mb, inv.name, null, false);
                }
            }
            Frame?.Invoke();
            foreach (var mb in Live()) if (mb.mStarted) Call(mb, "LateUpdate", null, false);
            // WaitForEndOfFrame resumes at the end of the frame it was yielded in; one yielded here waits for the next.
            foreach (var co in sAwake.SelectMany(mb => mb.mCoroutines).Where(co => co.mWait is WaitForEndOfFrame).ToArray()) if (!co.mDone) co.Step();
            foreach (var t in sTimers.Where(t => t.at <= Time.time).ToArray()) { sTimers.Remove(t); t.action(); }
            var destroy = sDestroy.ToArray();
            sDestroy.Clear();
            foreach (var o in destroy) o.DestroyNow();
        }

        static MonoBehaviour[] Live() => sAwake.Where(mb => !mb.mDestroyed && mb.enabled && mb.gameObject.activeInHierarchy && !sDestroy.Contains(mb) && !sDestroy.Contains(mb.gameObject)).ToArray();

        /// <summary>A new asset object (a prefab): outside every scene, its components never woken.</summary>
        public static GameObject Asset(string name)
        {
            var go = new GameObject(name) { mAsset = true, mKeep = true };
            Roots.Remove(go);
            return go;
        }

        internal static void After(float t, Action action) => sTimers.Add((Time.time + t, action));
        internal static void QueueDestroy(Object o) { if (!sDestroy.Contains(o)) sDestroy.Add(o); }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.mAwake) return;
            mb.mAwake = true;
            sAwake.Add(mb);
            Call(mb, "Awake", null, false);
            if (!mb.mDestroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null, false);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var mb in Subtree(go))
            {
                if (mb.mDestroyed || !mb.gameObject.activeInHierarchy) continue;
                if (!mb.mAwake) Wake(mb);
                else if (mb.enabled) Call(mb, "OnEnable", null, false);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var mb in Subtree(go))
            {
                if (!mb.mAwake) continue;
                mb.StopAllCoroutines();
                if (mb.enabled) Call(mb, "OnDisable", null, false);
            }
        }

        static List<MonoBehaviour> Subtree(GameObject go)
        {
            var list = new List<MonoBehaviour>(go.mComponents.OfType<MonoBehaviour>());
            foreach (var ch in go.transform.mChildren.ToArray())
                if (ch.gameObject.mActive) list.AddRange(Subtree(ch.gameObject));
            return list;
        }

        internal static void Kill(MonoBehaviour mb, bool wasActive)
        {
            mb.StopAllCoroutines();
            mb.mInvokes.Clear();
            if (!mb.mAwake) return;
            if (wasActive && mb.enabled) Call(mb, "OnDisable", null, false);
            Call(mb, "OnDestroy", null, false);
            sAwake.Remove(mb);
        }

        /// <summary>Destroys every root object not kept with DontDestroyOnLoad (a scene change).</summary>
        internal static void UnloadScene()
        {
            foreach (var go in Roots.ToArray()) if (!go.mKeep) go.DestroyNow();
        }

        internal static MethodInfo Find(Type type, string name)
        {
            lock (sMethods)
            {
                if (sMethods.TryGetValue((type, name), out var m)) return m;
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                return sMethods[(type, name)] = m;
            }
        }

        /// <summary>Calls a message method by name, as Unity does for Awake, Update, SendMessage, Invoke.</summary>
        internal static bool Call(MonoBehaviour target, string name, object arg, bool withArg)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                var r = m.Invoke(target, ps.Length == 0 ? null : new[] { withArg || arg != null ? arg : (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) });
                if (r is IEnumerator e && target.gameObject.activeInHierarchy) target.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            return true;
        }
    }

    public class YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float mUntil;
        public WaitForSecondsRealtime(float time) { mUntil = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < mUntil;
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// A coroutine that yields this resumes on the next Tick in this stub, because Coroutine.Ready
    /// falls to its default case, unlike Unity, which resumes it after the next physics step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> mPredicate;
        public WaitUntil(Func<bool> predicate) { mPredicate = predicate; }
        public override bool keepWaiting => !mPredicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> mPredicate;
        public WaitWhile(Func<bool> predicate) { mPredicate = predicate; }
        public override bool keepWaiting => mPredicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// Priority is only stored in this stub, unlike Unity, which uses it to order pending
        /// asynchronous operations.
        /// </summary>
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Done() { isDone = true; progress = 1f; completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoot;
        internal string mMethod;
        readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal object mWait;
        float mUntil;
        internal bool mDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            mOwner = owner;
            mRoot = routine;
            mStack.Push(routine);
        }

        internal void Stop() { mDone = true; mOwner.mCoroutines.Remove(this); }

        internal bool Ready()
        {
            switch (mWait)
            {
                case WaitForSeconds _: return Time.time >= mUntil;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.mDone;
                case AsyncOperation a: return a.isDone;
                case WaitForEndOfFrame _: return false;
                default: return true;
            }
        }

        internal void Step()
        {
            while (!mDone)
            {
                if (mStack.Count == 0) { Stop(); return; }
                var top = mStack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
                if (mDone) return;
                if (!moved) { mStack.Pop(); continue; }
                var cur = top.Current;
                if (cur is IEnumerator e && !(cur is CustomYieldInstruction)) { mStack.Push(e); continue; }
                mWait = cur;
                if (cur is WaitForSeconds w) mUntil = Time.time + w.m_Seconds;
                if (Ready() && (cur is CustomYieldInstruction || cur is Coroutine || cur is AsyncOperation)) continue;
                return;
            }
        }
    }
}
