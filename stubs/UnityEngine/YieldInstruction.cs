// Stand-in for Unity's UnityEngine.YieldInstruction (engine not available here): base of what a coroutine can wait on.
namespace UnityEngine
{
    public class YieldInstruction
    {
        /// <summary>Stand-in hook: a coroutine yielding this instruction waits while it returns true
        /// (other stand-ins, e.g. DOTween's WaitForCompletion, override it).</summary>
        protected internal virtual bool KeepWaiting { get { return false; } }
    }
}
