// Stand-in for UnityEngine.Mathf (Unity engine): float math helpers the game and the other stand-ins call.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static readonly float Epsilon = float.Epsilon;

        public static float Abs(float _f) { return Math.Abs(_f); }
        public static int Abs(int _i) { return Math.Abs(_i); }
        public static float Sign(float _f) { return _f >= 0f ? 1f : -1f; }
        public static float Sqrt(float _f) { return (float)Math.Sqrt(_f); }
        public static float Sin(float _f) { return (float)Math.Sin(_f); }
        public static float Cos(float _f) { return (float)Math.Cos(_f); }
        public static float Floor(float _f) { return (float)Math.Floor(_f); }
        public static int CeilToInt(float _f) { return (int)Math.Ceiling(_f); }
        public static int FloorToInt(float _f) { return (int)Math.Floor(_f); }
        public static int RoundToInt(float _f) { return (int)Math.Round(_f, MidpointRounding.ToEven); }

        public static float Min(float _a, float _b) { return _a < _b ? _a : _b; }
        public static int Min(int _a, int _b) { return _a < _b ? _a : _b; }
        public static float Max(float _a, float _b) { return _a > _b ? _a : _b; }
        public static int Max(int _a, int _b) { return _a > _b ? _a : _b; }

        public static float Clamp(float _v, float _min, float _max)
        {
            if (_v < _min)
            {
                return _min;
            }
            return _v > _max ? _max : _v;
        }

        public static int Clamp(int _v, int _min, int _max)
        {
            if (_v < _min)
            {
                return _min;
            }
            return _v > _max ? _max : _v;
        }

        public static float Clamp01(float _v) { return Clamp(_v, 0f, 1f); }

        public static float Lerp(float _a, float _b, float _t) { return _a + (_b - _a) * Clamp01(_t); }
    }
}
