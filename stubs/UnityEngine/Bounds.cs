// Stand-in for UnityEngine.Bounds (Unity engine): axis-aligned box given by centre and extents.
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        private Vector3 m_center;
        private Vector3 m_extents;

        public Bounds(Vector3 _center, Vector3 _size)
        {
            m_center = _center;
            m_extents = _size * 0.5f;
        }

        /// <summary>
        /// These are read-only here, while Unity also lets center, extents, size, min and max be
        /// set and offers ==, Contains and Intersects.
        /// </summary>
        public Vector3 center { get { return m_center; } }
        public Vector3 extents { get { return m_extents; } }
        public Vector3 size { get { return m_extents * 2f; } }
        public Vector3 min { get { return m_center - m_extents; } }
        public Vector3 max { get { return m_center + m_extents; } }

        //////////
        public void SetMinMax(Vector3 _min, Vector3 _max)
        {
            m_extents = (_max - _min) * 0.5f;
            m_center = _min + m_extents;
        }

        //////////
        public void Encapsulate(Vector3 _point)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            SetMinMax(new Vector3(Math.Min(lo.x, _point.x), Math.Min(lo.y, _point.y), Math.Min(lo.z, _point.z)),
                      new Vector3(Math.Max(hi.x, _point.x), Math.Max(hi.y, _point.y), Math.Max(hi.z, _point.z)));
        }

        //////////
        // The box around the eight corners of this box taken through _matrix (local to world).
        internal Bounds transformed(Matrix4x4 _matrix)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            Bounds result = new Bounds(_matrix.MultiplyPoint3x4(lo), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z);
                result.Encapsulate(_matrix.MultiplyPoint3x4(corner));
            }
            return result;
        }

        public override string ToString()
        {
            return string.Format("Center: {0}, Extents: {1}", m_center, m_extents);
        }
    }
}
