// Stand-in for the Unity engine (UnityEngine): the object model of GameObject, Component,
// Transform and MonoBehaviour, kept in memory and driven by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool mDestroyed;
        public string name { get; set; }

        public override string ToString() => name ?? GetType().Name;
        /// <summary>
        /// The identity hash code in this stub is not guaranteed to be unique across objects,
        /// unlike Unity's instance IDs.
        /// </summary>
        public int GetInstanceID() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.mDestroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => GetInstanceID();

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0) { EngineLoop.After(t, () => Destroy(obj)); return; }
            EngineLoop.QueueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }
        internal virtual void DestroyNow() { mDestroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // This stub marks the root of whatever object it is given, unlike Unity, which keeps
            // only root objects and warns when it is called on a child.
            if (go != null) go.transform.root.gameObject.mKeep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        /// <summary>
        /// worldPositionStays is ignored in this stub, unlike Unity, which keeps the clone's world
        /// position under the parent when it is true.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent);
        /// <summary>
        /// The rotation is ignored in this stub and only the position is set, unlike Unity, which
        /// applies both.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var o = (T)Instantiate((Object)original, null);
            var t = (o as GameObject)?.transform ?? (o as Component)?.transform;
            if (t != null) t.position = position;
            return o;
        }
        public static Object Instantiate(Object original) => Instantiate(original, (Transform)null);
        public static Object Instantiate(Object original, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return Cloner.Clone(go, parent);
            if (original is Component c) { var g = Cloner.Clone(c.gameObject, parent); return g.GetComponents<Component>()[Array.IndexOf(c.gameObject.GetComponents<Component>(), c)]; }
            // Other objects come back as the original itself in this stub, unlike Unity, which
            // makes a copy.
            return original;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        /// <summary>
        /// Only components are searched in this stub, so asking for GameObject gives an empty
        /// array, unlike Unity, which also returns GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            EngineLoop.Roots.ToArray().SelectMany(r => r.GetComponentsInChildren<Component>(true)).Where(c => includeInactive || c.gameObject.activeInHierarchy).OfType<T>().ToArray();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum PrimitiveType { Cube }
    public enum Space { World, Self }
    public enum HideFlags { None }

    public class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActive = true;
        internal bool mKeep, mAsset;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool root)
        {
            this.name = name;
            // Every object in this stub gets a RectTransform, unlike Unity, which gives a plain
            // Transform to objects that are not UI.
            var t = new RectTransform();
            t.mGameObject = this;
            mComponents.Add(t);
            EngineLoop.Roots.Add(this);
        }

        public Transform transform => (Transform)mComponents[0];
        public GameObject gameObject => this;
        public bool activeSelf => mActive;
        public bool activeInHierarchy => mActive && !mDestroyed && !mAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        /// <summary>
        /// This stub always gives the active scene, unlike Unity, which gives the scene the object
        /// belongs to.
        /// </summary>
        public Scene scene => SceneManagement.SceneManager.GetActiveScene();

        public void SetActive(bool value)
        {
            if (mActive == value) return;
            bool was = activeInHierarchy;
            mActive = value;
            if (!was && activeInHierarchy) EngineLoop.Activate(this);
            else if (was && !activeInHierarchy) EngineLoop.Deactivate(this);
        }

        /// <summary>
        /// This stub compares strings only and accepts undefined tags, unlike Unity, which logs an
        /// error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public Component AddComponent(Type type) => AddComponent(type, true);
        internal Component AddComponent(Type type, bool wake)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { rc.m_Type0, rc.m_Type1 }) if (t != null && GetComponent(t) == null) AddComponent(t, wake);
            if (wake && activeInHierarchy) EngineLoop.Wake(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => mComponents.FirstOrDefault(c => !c.mDestroyed && type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)mComponents.FirstOrDefault(c => !c.mDestroyed && c is T);
        public Component GetComponent(string type) => mComponents.FirstOrDefault(c => !c.mDestroyed && c.GetType().Name == type);
        public T[] GetComponents<T>() => mComponents.Where(c => !c.mDestroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool inactive, List<T> list)
        {
            if (go.mDestroyed || (!inactive && !go.activeInHierarchy)) return;
            list.AddRange(go.GetComponents<T>());
            foreach (var ch in go.transform.mChildren.ToArray()) Collect(ch.gameObject, inactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (var c in mComponents.OfType<MonoBehaviour>().ToArray())
                found |= EngineLoop.Call(c, methodName, value, true);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored in this stub and no error is logged when nothing
            // receives the message, unlike Unity with RequireReceiver.
            foreach (var c in GetComponentsInChildren<MonoBehaviour>(false)) EngineLoop.Call(c, methodName, value, true);
        }

        public static GameObject Find(string name) =>
            EngineLoop.Roots.ToArray().Where(r => !r.mDestroyed).Select(r => r.name == name && r.activeInHierarchy ? r : r.transform.Find(name)?.gameObject).FirstOrDefault(g => g != null && g.activeInHierarchy);

        internal override void DestroyNow()
        {
            if (mDestroyed) return;
            if (activeInHierarchy) EngineLoop.Deactivate(this);
            foreach (var ch in transform.mChildren.ToArray()) ch.gameObject.DestroyNow();
            foreach (var c in mComponents.ToArray()) if (!(c is Transform)) c.DestroyNow();
            transform.parent?.mChildren.Remove(transform);
            EngineLoop.Roots.Remove(this);
            mDestroyed = true;
            transform.mDestroyed = true;
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;
        public GameObject gameObject => mGameObject;
        public Transform transform => mGameObject?.transform;
        public new string name { get => mGameObject?.name; set { if (mGameObject != null) mGameObject.name = value; } }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.BroadcastMessage(methodName, value, options);

        internal override void DestroyNow()
        {
            if (mDestroyed) return;
            if (this is Transform) { gameObject.DestroyNow(); return; }
            if (this is MonoBehaviour mb) EngineLoop.Kill(mb, gameObject.activeInHierarchy);
            gameObject?.mComponents.Remove(this);
            mDestroyed = true;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.mAwake)
                    EngineLoop.Call(mb, value ? "OnEnable" : "OnDisable", null, false);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwake, mStarted;
        internal readonly List<Coroutine> mCoroutines = new List<Coroutine>();
        internal readonly List<(string name, float at, float repeat)> mInvokes = new List<(string, float, float)>();

        public bool useGUILayout { get; set; }
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            mCoroutines.Add(co);
            co.Step();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineLoop.Find(GetType(), methodName);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var co = StartCoroutine(e);
            if (co != null) co.mMethod = methodName;
            return co;
        }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in mCoroutines.ToArray()) if (c.mRoot == routine) c.Stop(); }
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopCoroutine(string methodName) { foreach (var c in mCoroutines.ToArray()) if (c.mMethod == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in mCoroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => mInvokes.Add((methodName, Time.time + time, -1));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => mInvokes.Add((methodName, Time.time + time, repeatRate));
        public void CancelInvoke() => mInvokes.Clear();
        public void CancelInvoke(string methodName) => mInvokes.RemoveAll(i => i.name == methodName);
        public bool IsInvoking() => mInvokes.Count > 0;
        public bool IsInvoking(string methodName) => mInvokes.Any(i => i.name == methodName);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        /// <summary>
        /// This stub has no three-type constructor, unlike Unity's RequireComponent.
        /// </summary>
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class NonReorderable : Attribute { }
    /// <summary>
    /// The editor attributes in this stub keep none of their arguments and derive straight from
    /// Attribute, unlike Unity, where for example Header, Tooltip and Range are property attributes
    /// that expose their values as fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float h) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
    public class PropertyAttribute : Attribute { }
}

namespace UnityEngine.Internal
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class DefaultValueAttribute : Attribute { public DefaultValueAttribute(string value) { } }
}
