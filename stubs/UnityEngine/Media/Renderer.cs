// Stand-in for Unity's UnityEngine (engine not available here): Renderer, base of the drawing components (draws nothing).
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        public int sortingOrder;
    }
}
