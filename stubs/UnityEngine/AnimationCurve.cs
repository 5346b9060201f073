// Stand-in for UnityEngine.AnimationCurve (Unity engine): keys evaluated by Hermite interpolation, clamped outside.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] m_keys;

        public AnimationCurve(params Keyframe[] _keys)
        {
            keys = _keys;
        }

        public AnimationCurve()
        {
            m_keys = new Keyframe[0];
        }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_keys.Clone(); }
            set
            {
                m_keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(m_keys, (_a, _b) => _a.time.CompareTo(_b.time));
            }
        }

        public int length { get { return m_keys.Length; } }

        public static AnimationCurve Linear(float _timeStart, float _valueStart, float _timeEnd, float _valueEnd)
        {
            // Equal start and end times give two keys with zero slope here, where Unity returns a
            // curve with a single key at the start.
            float slope = _timeEnd != _timeStart ? (_valueEnd - _valueStart) / (_timeEnd - _timeStart) : 0f;
            return new AnimationCurve(new Keyframe(_timeStart, _valueStart, 0f, slope), new Keyframe(_timeEnd, _valueEnd, slope, 0f));
        }

        public float Evaluate(float _time)
        {
            int n = m_keys.Length;
            if (n == 0)
            {
                return 0f;
            }
            // Times outside the keys always give the first or last key's value here, while Unity
            // follows the curve's preWrapMode and postWrapMode, which can also loop or ping-pong.
            if (n == 1 || _time <= m_keys[0].time)
            {
                return m_keys[0].value;
            }
            if (_time >= m_keys[n - 1].time)
            {
                return m_keys[n - 1].value;
            }
            int i = 1;
            while (m_keys[i].time < _time)
            {
                i++;
            }
            Keyframe k0 = m_keys[i - 1];
            Keyframe k1 = m_keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float s = (_time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }
}
