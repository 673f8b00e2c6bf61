// Stand-in for Unity's UnityEngine (engine not available here): TrailRenderer; keeps its settings, counts Clear calls.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public float startWidth = 1f;
        public float endWidth = 1f;
        public float widthMultiplier = 1f;
        public bool emitting = true;

        // Stand-in extra: how often the trail was cleared.
        public int clearCount { get; private set; }

        public void Clear() { clearCount++; }
    }
}
