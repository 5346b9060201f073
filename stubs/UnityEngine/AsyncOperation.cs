// Stand-in for UnityEngine.AsyncOperation (Unity engine): an operation that a coroutine can wait on until it is done.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}
