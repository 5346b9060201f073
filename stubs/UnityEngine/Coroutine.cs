// Stand-in for UnityEngine.Coroutine (Unity engine): a running coroutine; another coroutine can yield it to wait for its end.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly string m_methodName;
        // Nested IEnumerators run on top of the one that yielded them.
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal int m_waitFrame;
        internal int m_waitPass;
        internal float m_resumeTime;
        internal bool m_done;

        internal Coroutine(MonoBehaviour _owner, IEnumerator _routine, string _methodName)
        {
            m_owner = _owner;
            m_methodName = _methodName;
            m_stack.Push(_routine);
        }
    }
}
