// Stand-in for UnityEngine.AnimationClip (Unity engine): a named clip with its length in seconds (set by whoever builds the asset) and wrap mode.
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode = WrapMode.Default;
    }
}
