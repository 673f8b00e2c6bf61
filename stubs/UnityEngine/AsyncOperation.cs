// Stand-in for Unity's UnityEngine.AsyncOperation (engine not available here): a scene load that completes over the next frame.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public bool isDone { get { return done; } }

        protected internal override bool KeepWaiting { get { return !done; } }
    }
}
