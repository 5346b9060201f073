// Stand-in for UnityEngine.Rect (Unity engine): 2D rectangle (x, y, width, height) value type.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Rect : IEquatable<Rect>
    {
        private float m_x;
        private float m_y;
        private float m_width;
        private float m_height;

        public Rect(float _x, float _y, float _width, float _height)
        {
            m_x = _x;
            m_y = _y;
            m_width = _width;
            m_height = _height;
        }

        public static Rect MinMaxRect(float _xmin, float _ymin, float _xmax, float _ymax)
        {
            return new Rect(_xmin, _ymin, _xmax - _xmin, _ymax - _ymin);
        }

        public float x { get { return m_x; } set { m_x = value; } }
        public float y { get { return m_y; } set { m_y = value; } }
        public float width { get { return m_width; } set { m_width = value; } }
        public float height { get { return m_height; } set { m_height = value; } }

        // Setting a side moves that side only; the opposite side stays where it is.
        public float xMin
        {
            get { return m_x; }
            set { float oldxmax = xMax; m_x = value; m_width = oldxmax - m_x; }
        }

        public float yMin
        {
            get { return m_y; }
            set { float oldymax = yMax; m_y = value; m_height = oldymax - m_y; }
        }

        public float xMax
        {
            get { return m_x + m_width; }
            set { m_width = value - m_x; }
        }

        public float yMax
        {
            get { return m_y + m_height; }
            set { m_height = value - m_y; }
        }

        public Vector2 center
        {
            get { return new Vector2(m_x + m_width / 2f, m_y + m_height / 2f); }
            set { m_x = value.x - m_width / 2f; m_y = value.y - m_height / 2f; }
        }

        public Vector2 size
        {
            get { return new Vector2(m_width, m_height); }
            set { m_width = value.x; m_height = value.y; }
        }

        public bool Contains(Vector2 _point)
        {
            return _point.x >= xMin && _point.x < xMax && _point.y >= yMin && _point.y < yMax;
        }

        public bool Contains(Vector3 _point)
        {
            return Contains(new Vector2(_point.x, _point.y));
        }

        public static bool operator ==(Rect _a, Rect _b) { return _a.Equals(_b); }
        public static bool operator !=(Rect _a, Rect _b) { return !_a.Equals(_b); }

        public bool Equals(Rect _other)
        {
            return m_x.Equals(_other.m_x) && m_y.Equals(_other.m_y) && m_width.Equals(_other.m_width) && m_height.Equals(_other.m_height);
        }

        public override bool Equals(object _other) { return _other is Rect && Equals((Rect)_other); }
        public override int GetHashCode() { return m_x.GetHashCode() ^ (m_width.GetHashCode() << 2) ^ (m_y.GetHashCode() >> 2) ^ (m_height.GetHashCode() >> 1); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_x, m_y, m_width, m_height);
        }
    }
}
