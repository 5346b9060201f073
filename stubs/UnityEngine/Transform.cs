// Stand-in for UnityEngine.Transform (Unity engine): parent and children, local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        internal Transform()
        {
            hasChanged = true;
        }

        //////////
        // HIERARCHY
        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform _parent)
        {
            SetParent(_parent, true);
        }

        // With _worldPositionStays the world position, rotation and scale are kept, otherwise the local ones.
        public void SetParent(Transform _parent, bool _worldPositionStays)
        {
            if ((object)_parent == (object)m_parent)
                return;
            for (Transform t = _parent; (object)t != null; t = t.m_parent)
            {
                if ((object)t == (object)this)
                {
                    Debug.LogError("Cannot make '" + name + "' a child of itself or of its own child.");
                    return;
                }
            }

            bool wasActive = m_gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;

            if ((object)m_parent != null)
                m_parent.m_children.Remove(this);
            m_parent = _parent;
            if ((object)_parent != null)
                _parent.m_children.Add(this);

            if (_worldPositionStays)
            {
                m_localPosition = (object)_parent == null ? worldPosition : _parent.InverseTransformPoint(worldPosition);
                m_localRotation = (object)_parent == null ? worldRotation : Quaternion.Inverse(_parent.rotation) * worldRotation;
                m_localScale = (object)_parent == null ? worldScale : divide(worldScale, _parent.lossyScale);
            }
            markChanged();

            bool isActive = m_gameObject.activeInHierarchy;
            if (isActive != wasActive)
                EngineHost.hierarchyActiveChanged(m_gameObject, isActive);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t.m_parent != null)
                    t = t.m_parent;
                return t;
            }
        }

        public int childCount { get { return m_children.Count; } }

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here; Unity throws
        /// its own UnityException.
        /// </summary>
        public Transform GetChild(int _index)
        {
            return m_children[_index];
        }

        // Children as they are when the enumeration starts.
        public IEnumerator GetEnumerator()
        {
            return m_children.ToArray().GetEnumerator();
        }

        //////////
        // LOCAL
        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; markChanged(); }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; markChanged(); }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; markChanged(); }
        }

        // Set when the transform or one of its parents changes; the game clears it.
        public bool hasChanged { get; set; }

        //////////
        // WORLD
        public Vector3 position
        {
            get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return (object)m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        //////////
        // Rotates by _angle degrees around _axis in local space.
        public void Rotate(Vector3 _axis, float _angle)
        {
            localRotation = m_localRotation * Quaternion.AngleAxis(_angle, _axis);
        }

        public Vector3 TransformPoint(Vector3 _position)
        {
            Vector3 inParent = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, _position);
            return (object)m_parent == null ? inParent : m_parent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 _position)
        {
            Vector3 inParent = (object)m_parent == null ? _position : m_parent.InverseTransformPoint(_position);
            return divide(Quaternion.Inverse(m_localRotation) * (inParent - m_localPosition), m_localScale);
        }

        //////////
        void markChanged()
        {
            hasChanged = true;
            foreach (Transform child in m_children)
                child.markChanged();
        }

        // Component-wise division; a zero scale gives zero.
        static Vector3 divide(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_b.x != 0f ? _a.x / _b.x : 0f, _b.y != 0f ? _a.y / _b.y : 0f, _b.z != 0f ? _a.z / _b.z : 0f);
        }
    }
}
