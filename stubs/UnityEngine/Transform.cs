// Stand-in for UnityEngine.Transform: position, rotation and scale of an object relative to its parent, the
// world values derived from them (Unity's left-handed frame: +x right, +y up, +z forward), and the hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition = Vector3.zero;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 position
        {
            get { return m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
            set { m_LocalPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
            set { m_LocalRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        // The world scale, ignoring the skew that rotated non-uniform scales make (as Unity's lossyScale).
        public Vector3 lossyScale
        {
            get { return m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
            return m_Parent != null ? m_Parent.TransformPoint(p) : p;
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = m_Parent != null ? m_Parent.InverseTransformPoint(position) : position;
            Vector3 q = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Divide(q.x, m_LocalScale.x), Divide(q.y, m_LocalScale.y), Divide(q.z, m_LocalScale.z));
        }

        static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void Rotate(Vector3 eulerAngles)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self)
                m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
            else
                rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        // Setting the parent keeps the world position, rotation and scale, as Unity's `parent =` does.
        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                if (ReferenceEquals(value, m_Parent)) return;
                for (Transform t = value; t != null; t = t.m_Parent)
                {
                    if (ReferenceEquals(t, this))
                    {
                        Debug.LogError("Transform.parent: " + name + " cannot become a child of its own descendant.");
                        return;
                    }
                }
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                Engine.ChangeActivity(m_GameObject, () =>
                {
                    SetParentRaw(value);
                    if (value == null)
                    {
                        m_LocalPosition = worldPosition;
                        m_LocalRotation = worldRotation;
                        m_LocalScale = worldScale;
                    }
                    else
                    {
                        m_LocalPosition = value.InverseTransformPoint(worldPosition);
                        m_LocalRotation = Quaternion.Inverse(value.rotation) * worldRotation;
                        Vector3 ps = value.lossyScale;
                        m_LocalScale = new Vector3(Divide(worldScale.x, ps.x), Divide(worldScale.y, ps.y), Divide(worldScale.z, ps.z));
                    }
                });
            }
        }

        // Re-links the hierarchy without touching the local values.
        internal void SetParentRaw(Transform newParent)
        {
            if (!ReferenceEquals(m_Parent, null)) m_Parent.m_Children.Remove(this);
            m_Parent = newParent;
            if (!ReferenceEquals(newParent, null)) newParent.m_Children.Add(this);
        }

        /// <summary>
        /// Unity's Transform.root is public; here it is internal, so only code in this assembly can
        /// read it.
        /// </summary>
        internal Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            // An index out of range throws IndexOutOfRangeException here, whereas Unity throws a
            // UnityException with this same message.
            if (index < 0 || index >= m_Children.Count)
                throw new IndexOutOfRangeException("Transform child out of bounds");
            return m_Children[index];
        }

        // Finds a descendant by a path of child names ("Frame/YesBtn"), inactive ones too; null if there is none.
        public Transform Find(string name)
        {
            if (name == null) return null;
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.m_Children)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        // This transform and all below it, parents before children, in sibling order.
        internal List<Transform> SelfAndDescendants()
        {
            List<Transform> list = new List<Transform>();
            Collect(list);
            return list;
        }

        void Collect(List<Transform> list)
        {
            list.Add(this);
            foreach (Transform c in m_Children) c.Collect(list);
        }

        internal override void CopyStateFrom(Component source, Cloner cloner)
        {
            Transform t = (Transform)source;
            m_LocalPosition = t.m_LocalPosition;
            m_LocalRotation = t.m_LocalRotation;
            m_LocalScale = t.m_LocalScale;
        }
    }
}
