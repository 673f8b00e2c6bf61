// Stand-in for Unity's UnityEngine (engine not available here): Renderer, base of the drawing components (draws nothing).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public int sortingOrder;
    }
}
