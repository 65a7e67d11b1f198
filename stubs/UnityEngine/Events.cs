// Stand-in for the Unity engine (UnityEngine.Events, UnityEngine.EventSystems): UnityEvent with
// runtime and persistent listeners (persistent ones are what a scene or prefab file would wire:
// a target object and a method name), and the pointer handler interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<(Object target, string method, object[] args)> mPersistent = new List<(Object, string, object[])>();
        protected readonly List<Delegate> mCalls = new List<Delegate>();

        /// <summary>Adds a persistent listener: the method of that name on the target (what the editor wires).</summary>
        public void AddPersistentListener(Object target, string methodName, params object[] args) => mPersistent.Add((target, methodName, args));
        public int GetPersistentEventCount() => mPersistent.Count;
        public void RemoveAllListeners() => mCalls.Clear();

        internal void CopyPersistent(UnityEventBase src, Func<Object, Object> map)
        {
            mPersistent.Clear();
            foreach (var p in src.mPersistent) mPersistent.Add((map(p.target), p.method, p.args.Select(a => a is Object o ? map(o) : a).ToArray()));
        }

        protected void Raise(params object[] args)
        {
            foreach (var (target, method, fixedArgs) in mPersistent.ToArray())
            {
                if (target == null) continue;
                var a = fixedArgs.Length > 0 ? fixedArgs : args;
                var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == a.Length)
                    ?? target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).First(x => x.Name == method && x.GetParameters().Length == 0);
                try { m.Invoke(target, m.GetParameters().Length == 0 ? null : a); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            }
            foreach (var d in mCalls.ToArray())
            {
                try { d.DynamicInvoke(args); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => mCalls.Add(call);
        public void RemoveListener(UnityAction call) => mCalls.Remove(call);
        public void Invoke() => Raise();
    }
    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => mCalls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => mCalls.Remove(call);
        public void Invoke(T0 arg0) => Raise(arg0);
    }
    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => mCalls.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => mCalls.Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => Raise(arg0, arg1);
    }
    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => mCalls.Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => mCalls.Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => Raise(arg0, arg1, arg2);
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public Camera enterEventCamera { get; set; }
        public Camera pressEventCamera { get; set; }
        public GameObject pointerPress { get; set; }
        public int clickCount { get; set; } = 1;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
        public bool IsDestroyed() => this == null;
    }

    /// <summary>
    /// This stub keeps no list of triggers and dispatches nothing, unlike Unity's EventTrigger,
    /// which forwards pointer and drag events to its configured entries.
    /// </summary>
    public class EventTrigger : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        /// <summary>
        /// This stub always gives false, unlike Unity, which reports whether the pointer is over an
        /// object hit by the UI raycasters.
        /// </summary>
        public bool IsPointerOverGameObject() => false;
    }
}
