// Stand-in for UnityEngine.Keyframe (Unity engine): one key of an AnimationCurve (time, value, tangents).
namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float _time, float _value)
        {
            time = _time;
            value = _value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float _time, float _value, float _inTangent, float _outTangent)
        {
            time = _time;
            value = _value;
            inTangent = _inTangent;
            outTangent = _outTangent;
        }
    }
}
