// Stand-in for UnityEngine.TextureWrapMode (Unity engine): how texture coordinates outside 0..1 are sampled.
namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
    }
}
