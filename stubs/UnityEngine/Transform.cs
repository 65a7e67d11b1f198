// Stand-in for the Unity engine (UnityEngine): the Transform tree. Every GameObject carries a
// RectTransform, so UI code that asks for one always finds it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;

        public Transform parent { get => mParent; set => SetParent(value); }
        public Transform root { get { var t = this; while (t.mParent != null) t = t.mParent; return t; } }
        public int childCount => mChildren.Count;
        public Transform GetChild(int index) => mChildren[index];
        public IEnumerator GetEnumerator() => mChildren.ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        /// <summary>
        /// The worldPositionStays argument is ignored here, so the local position, rotation and
        /// scale always stay unchanged and the world position moves with the new parent. Unity,
        /// when it is true, changes the local values so that the world position, rotation and scale
        /// stay the same.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == mParent) return;
            bool was = gameObject.activeInHierarchy;
            if (mParent != null) mParent.mChildren.Remove(this); else EngineLoop.Roots.Remove(gameObject);
            mParent = p;
            if (p != null) p.mChildren.Add(this); else EngineLoop.Roots.Add(gameObject);
            bool now = gameObject.activeInHierarchy;
            if (!was && now) EngineLoop.Activate(gameObject);
            else if (was && !now) EngineLoop.Deactivate(gameObject);
        }
        public void DetachChildren() { foreach (var c in mChildren.ToArray()) c.SetParent(null); }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.mParent) if (t == p) return true; return false; }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.mChildren.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string n) => Find(n);

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public int GetSiblingIndex() => mParent == null ? 0 : mParent.mChildren.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (mParent == null) return;
            mParent.mChildren.Remove(this);
            mParent.mChildren.Insert(System.Math.Max(0, System.Math.Min(index, mParent.mChildren.Count)), this);
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
        public Vector3 position
        {
            // Only the parent's position and lossy scale are applied, and parent rotation is
            // ignored. Unity also rotates the local offset by the parent's rotation, so in a
            // rotated hierarchy the results differ.
            get => mParent == null ? m_LocalPosition : mParent.position + Vector3.Scale(m_LocalPosition, mParent.lossyScale);
            set => m_LocalPosition = mParent == null ? value : Vector3.Scale(value - mParent.position, Inverse(mParent.lossyScale));
        }
        public Vector3 lossyScale => mParent == null ? m_LocalScale : Vector3.Scale(m_LocalScale, mParent.lossyScale);
        /// <summary>
        /// This returns and sets the local rotation as it is, unlike Unity, where rotation combines
        /// the rotations of every parent.
        /// </summary>
        public Quaternion rotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// The forward, up and right axes are fixed world axes in this stub, whatever the rotation.
        /// Unity rotates each one by the transform's world rotation.
        /// </summary>
        public Vector3 forward => Vector3.forward;
        public Vector3 up => Vector3.up;
        public Vector3 right => Vector3.right;
        public Matrix4x4 worldToLocalMatrix => Matrix4x4.Translate(position * -1f);
        public Matrix4x4 localToWorldMatrix => Matrix4x4.Translate(position);
        public void Rotate(Vector3 euler) => localEulerAngles = localEulerAngles + euler;
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Translate(Vector3 v) => localPosition = localPosition + v;
        /// <summary>
        /// Only the world position is added, so a local point (1, 0, 0) under a scaled or rotated
        /// transform lands one unit off the position. Unity applies the full scale, rotation and
        /// position.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + p;
        public Vector3 InverseTransformPoint(Vector3 p) => p - position;
        static Vector3 Inverse(Vector3 s) => new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Rect rect => new Rect(-m_SizeDelta.x * pivot.x, -m_SizeDelta.y * pivot.y, m_SizeDelta.x, m_SizeDelta.y);
        public void SetSizeWithCurrentAnchors(Axis axis, float size) => m_SizeDelta = axis == Axis.Horizontal ? new Vector2(size, m_SizeDelta.y) : new Vector2(m_SizeDelta.x, size);
        public enum Axis { Horizontal, Vertical }
    }
}
