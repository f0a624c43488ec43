// Stand-in for Unity's Transform and RectTransform (not the engine): a parent/child tree with local TRS and world matrices.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> children = new List<Transform>();
        Vector3 m_LocalPosition, m_LocalScale = Vector3.one;
        Quaternion m_LocalRotation = Quaternion.identity;

        protected Transform() { }

        internal virtual void CopyLocals(Transform o)
        {
            m_LocalPosition = o.m_LocalPosition;
            m_LocalRotation = o.m_LocalRotation;
            m_LocalScale = o.m_LocalScale;
        }

        // Takes the place of the object's old transform (a RectTransform added to a plain object).
        internal void Replace(Transform old)
        {
            CopyLocals(old);
            m_Parent = old.m_Parent;
            if ((object)m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(old)] = this;
            children = old.children;
            foreach (Transform c in children) c.m_Parent = this;
        }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value.Normalized(); } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        /// <summary>
        /// This is read-only in the stub, while Unity's localEulerAngles can also be set.
        /// </summary>
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        // A point from this transform's space to world space, and back.
        Vector3 ToWorld(Vector3 p)
        {
            p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return (object)m_Parent == null ? p : m_Parent.ToWorld(p);
        }
        Vector3 ToLocal(Vector3 p)
        {
            if ((object)m_Parent != null) p = m_Parent.ToLocal(p);
            p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
        }

        public Vector3 position
        {
            get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.ToWorld(m_LocalPosition); }
            set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.ToLocal(value); }
        }
        // Under a mirrored (negative) scale a child turns the other way, so rotation, position and lossyScale
        // rebuild the world matrix.
        public Quaternion rotation
        {
            get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * Mirror(m_Parent.lossyScale, m_LocalRotation); }
            set { localRotation = (object)m_Parent == null ? value : Mirror(m_Parent.lossyScale, Quaternion.Inverse(m_Parent.rotation) * value); }
        }
        static Quaternion Mirror(Vector3 s, Quaternion q)
        {
            float x = Mathf.Sign(s.x), y = Mathf.Sign(s.y), z = Mathf.Sign(s.z);
            return new Quaternion(q.x * y * z, q.y * x * z, q.z * x * y, q.w);
        }
        /// <summary>
        /// This is read-only here, while Unity lets eulerAngles be set as well.
        /// </summary>
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public Vector3 lossyScale
        {
            get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public void Rotate(Vector3 axis, float angle) { localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == m_Parent) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if ((object)m_Parent != null) m_Parent.children.Remove(this);
            m_Parent = p;
            if ((object)p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = (object)p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.Sync(gameObject);
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        internal override void CopyLocals(Transform o)
        {
            base.CopyLocals(o);
            RectTransform r = o as RectTransform;
            if ((object)r != null) sizeDelta = r.sizeDelta;
        }
    }
}
