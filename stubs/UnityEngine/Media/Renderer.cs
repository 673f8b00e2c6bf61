// Stand-in for Unity's UnityEngine (engine not available here): Renderer, base of the drawing components (draws nothing).
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        public int sortingOrder;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }
        public Material material
        {
            get { if (m_Material == null) m_Material = new Material(); return m_Material; }
            set { m_Material = value; }
        }
    }
}
