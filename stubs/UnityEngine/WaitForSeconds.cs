// Stand-in for UnityEngine.WaitForSeconds (Unity engine): a coroutine resumes once this many seconds of scaled time have passed.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float _seconds)
        {
            m_seconds = _seconds;
        }
    }
}
