// Stand-in for Unity's UnityEngine (engine not available here): TrailRenderer; keeps its width, draws no trail.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public float widthMultiplier = 1f;

        public void Clear() { }
    }
}
