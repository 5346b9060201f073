// Stand-in for UnityEngine.Color (Unity engine): RGBA float colour value type.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Color : IEquatable<Color>
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float _r, float _g, float _b, float _a)
        {
            r = _r;
            g = _g;
            b = _b;
            a = _a;
        }

        public Color(float _r, float _g, float _b)
        {
            r = _r;
            g = _g;
            b = _b;
            a = 1f;
        }

        /// <summary>
        /// Only white and black are given here, while Unity also has red, green, blue, clear, gray
        /// and other named colours.
        /// </summary>
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }

        public static Color Lerp(Color _a, Color _b, float _t)
        {
            _t = Mathf.Clamp01(_t);
            return new Color(_a.r + (_b.r - _a.r) * _t, _a.g + (_b.g - _a.g) * _t, _a.b + (_b.b - _a.b) * _t, _a.a + (_b.a - _a.a) * _t);
        }

        public static Color operator +(Color _a, Color _b) { return new Color(_a.r + _b.r, _a.g + _b.g, _a.b + _b.b, _a.a + _b.a); }
        public static Color operator -(Color _a, Color _b) { return new Color(_a.r - _b.r, _a.g - _b.g, _a.b - _b.b, _a.a - _b.a); }
        public static Color operator *(Color _a, Color _b) { return new Color(_a.r * _b.r, _a.g * _b.g, _a.b * _b.b, _a.a * _b.a); }
        public static Color operator *(Color _a, float _f) { return new Color(_a.r * _f, _a.g * _f, _a.b * _f, _a.a * _f); }
        public static Color operator *(float _f, Color _a) { return new Color(_a.r * _f, _a.g * _f, _a.b * _f, _a.a * _f); }
        public static Color operator /(Color _a, float _f) { return new Color(_a.r / _f, _a.g / _f, _a.b / _f, _a.a / _f); }

        // Compared through Vector4, approximately, as Unity does.
        public static bool operator ==(Color _a, Color _b) { return (Vector4)_a == (Vector4)_b; }
        public static bool operator !=(Color _a, Color _b) { return !(_a == _b); }

        public static implicit operator Vector4(Color _c) { return new Vector4(_c.r, _c.g, _c.b, _c.a); }
        public static implicit operator Color(Vector4 _v) { return new Color(_v.x, _v.y, _v.z, _v.w); }

        public bool Equals(Color _other) { return r.Equals(_other.r) && g.Equals(_other.g) && b.Equals(_other.b) && a.Equals(_other.a); }
        public override bool Equals(object _other) { return _other is Color && Equals((Color)_other); }
        public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }
}
