// Stand-in for Unity's UnityEngine.AsyncOperation (engine not available here): a scene load that completes over the next frame.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        protected internal override bool KeepWaiting { get { return !done; } }
    }
}
