// Stand-in for the Unity engine (UnityEngine): Object.Instantiate. Copies a GameObject tree and
// the serialized fields (public or [SerializeField]) of its components; references into the
// copied tree point at the copies, as Unity's Instantiate does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Copies a GameObject tree in two passes: CopyTree builds objects and components and maps each
    /// original to its copy, then component fields are filled through CopyValue, which swaps mapped
    /// references for their copies.
    /// </summary>
    internal static class Cloner
    {
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
            if (parent != null) { copy.transform.mParent = parent; parent.mChildren.Add(copy.transform); }
            else EngineLoop.Roots.Add(copy);
            if (copy.activeInHierarchy) EngineLoop.Activate(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { mActive = src.mActive, mAsset = false, tag = src.tag, layer = src.layer };
            EngineLoop.Roots.Remove(go);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.mComponents.Skip(1))
            {
                if (c.mDestroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.mGameObject = go;
                go.mComponents.Add(nc);
                map[c] = nc;
            }
            foreach (var ch in src.transform.mChildren)
            {
                var cc = CopyTree(ch.gameObject, map);
                cc.transform.mParent = go.transform;
                go.transform.mChildren.Add(cc.transform);
            }
            return go;
        }

        static IEnumerable<FieldInfo> Serialized(Type t)
        {
            for (; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Serialized(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var n) ? n : o;
                case string _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(CopyValue(x, map));
                    return nl;
            }
            var t = v.GetType();
            if (t.IsValueType) return v;
            if (v is Delegate) return null;
            // A field holding a non-serializable class is shared with the original here; Unity
            // does not serialize such a field, so its clone keeps the field's own initial value.
            if (!t.IsDefined(typeof(SerializableAttribute)) && !(v is Events.UnityEventBase)) return v;
            var copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, map);
            if (v is Events.UnityEventBase ue) ((Events.UnityEventBase)copy).CopyPersistent(ue, o => map.TryGetValue(o, out var n) ? n : o);
            return copy;
        }
    }
}
