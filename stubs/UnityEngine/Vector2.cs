// Stand-in for UnityEngine.Vector2 (Unity engine): 2D vector value type with Unity's operators and conversions.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2 : IEquatable<Vector2>
    {
        public float x;
        public float y;

        public Vector2(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 one { get { return new Vector2(1f, 1f); } }
        public static Vector2 up { get { return new Vector2(0f, 1f); } }
        public static Vector2 right { get { return new Vector2(1f, 0f); } }

        public float sqrMagnitude { get { return x * x + y * y; } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

        public Vector2 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? new Vector2(x / m, y / m) : zero;
            }
        }

        public void Normalize()
        {
            this = normalized;
        }

        public static Vector2 Lerp(Vector2 _a, Vector2 _b, float _t)
        {
            _t = Mathf.Clamp01(_t);
            return new Vector2(_a.x + (_b.x - _a.x) * _t, _a.y + (_b.y - _a.y) * _t);
        }

        public static Vector2 Min(Vector2 _a, Vector2 _b) { return new Vector2(Math.Min(_a.x, _b.x), Math.Min(_a.y, _b.y)); }
        public static Vector2 Max(Vector2 _a, Vector2 _b) { return new Vector2(Math.Max(_a.x, _b.x), Math.Max(_a.y, _b.y)); }

        public static Vector2 operator +(Vector2 _a, Vector2 _b) { return new Vector2(_a.x + _b.x, _a.y + _b.y); }
        public static Vector2 operator -(Vector2 _a, Vector2 _b) { return new Vector2(_a.x - _b.x, _a.y - _b.y); }
        public static Vector2 operator -(Vector2 _a) { return new Vector2(-_a.x, -_a.y); }
        public static Vector2 operator *(Vector2 _a, float _d) { return new Vector2(_a.x * _d, _a.y * _d); }
        public static Vector2 operator *(float _d, Vector2 _a) { return new Vector2(_a.x * _d, _a.y * _d); }
        public static Vector2 operator /(Vector2 _a, float _d) { return new Vector2(_a.x / _d, _a.y / _d); }

        // Unity compares vectors approximately with ==, exactly with Equals.
        public static bool operator ==(Vector2 _a, Vector2 _b) { return (_a - _b).sqrMagnitude < 1e-10f; }
        public static bool operator !=(Vector2 _a, Vector2 _b) { return !(_a == _b); }

        public static implicit operator Vector3(Vector2 _v) { return new Vector3(_v.x, _v.y, 0f); }
        public static implicit operator Vector2(Vector3 _v) { return new Vector2(_v.x, _v.y); }

        public bool Equals(Vector2 _other) { return x.Equals(_other.x) && y.Equals(_other.y); }
        public override bool Equals(object _other) { return _other is Vector2 && Equals((Vector2)_other); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
        }
    }
}
