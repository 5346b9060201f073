// Stand-in for UnityEngine.PlayMode (Unity engine): which animations Play stops.
namespace UnityEngine
{
    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4,
    }
}
