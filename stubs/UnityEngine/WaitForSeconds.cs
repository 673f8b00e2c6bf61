// Stand-in for Unity's UnityEngine.WaitForSeconds (engine not available here): resumes the coroutine once the scaled time has passed.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
