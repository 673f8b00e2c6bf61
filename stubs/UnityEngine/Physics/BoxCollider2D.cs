// Stand-in for Unity's UnityEngine (engine not available here): BoxCollider2D (size around offset, local space).
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        // The 4 local corners through the transform (position, rotation, scale), boxed axis-aligned.
        public override Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector2 h = m_Size * 0.5f, o = offset;
                Vector3 p = t.TransformPoint(new Vector3(o.x - h.x, o.y - h.y, 0f));
                Bounds b = new Bounds(new Vector3(p.x, p.y, 0f), Vector3.zero);
                for (int i = 1; i < 4; i++)
                {
                    p = t.TransformPoint(new Vector3(o.x + ((i & 1) != 0 ? h.x : -h.x), o.y + ((i & 2) != 0 ? h.y : -h.y), 0f));
                    b.Encapsulate(new Vector3(p.x, p.y, 0f));
                }
                return b;
            }
        }
    }
}
