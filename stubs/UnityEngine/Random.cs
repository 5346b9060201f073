// Stand-in for UnityEngine.Random (Unity engine): seedable xorshift128 generator behind Unity's static Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static uint s_x, s_y, s_z, s_w;

        static Random()
        {
            InitState(Environment.TickCount);
        }

        public static void InitState(int _seed)
        {
            s_x = (uint)_seed;
            s_y = s_x * 1812433253u + 1u;
            s_z = s_y * 1812433253u + 1u;
            s_w = s_z * 1812433253u + 1u;
        }

        private static uint NextUInt()
        {
            uint t = s_x ^ (s_x << 11);
            s_x = s_y;
            s_y = s_z;
            s_z = s_w;
            s_w = s_w ^ (s_w >> 19) ^ t ^ (t >> 8);
            return s_w;
        }

        // A float in [0, 1], both ends included.
        public static float value
        {
            get { return (NextUInt() & 0x7FFFFFu) / 8388607f; }
        }

        // Both ends included.
        public static float Range(float _min, float _max)
        {
            return _min + (_max - _min) * value;
        }

        // Max excluded; when max is below min the range runs from min down, max excluded.
        public static int Range(int _min, int _max)
        {
            if (_max > _min)
            {
                return (int)(_min + (long)(NextUInt() % (uint)((long)_max - _min)));
            }
            if (_max < _min)
            {
                return (int)(_min - (long)(NextUInt() % (uint)((long)_min - _max)));
            }
            return _min;
        }
    }
}
