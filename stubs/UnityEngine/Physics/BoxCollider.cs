// Stand-in for Unity's UnityEngine (engine not available here): BoxCollider (center, size in local space).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] Vector3 m_Size = Vector3.one;

        // The 8 local corners through the transform (position, rotation, scale), boxed axis-aligned.
        public override Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 h = m_Size * 0.5f;
                Bounds b = new Bounds(t.TransformPoint(m_Center - h), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 c = new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z);
                    b.Encapsulate(t.TransformPoint(m_Center + c));
                }
                return b;
            }
        }
    }
}
