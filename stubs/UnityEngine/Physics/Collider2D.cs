// Stand-in for Unity's UnityEngine (engine not available here): Collider2D, base of the 2D trigger colliders.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField] Vector2 m_Offset = Vector2.zero;

        internal int id;              // registration order, for stable pair keys
        internal Vector3 prevCenter;  // box centre at the previous trigger step
        internal bool prevValid;

        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        // World-space axis-aligned box (z spans 0).
        public virtual Bounds bounds { get { return new Bounds(transform.TransformPoint(m_Offset), Vector3.zero); } }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        protected internal override void OnAttached() { base.OnAttached(); Physics2DTriggers.Register(this); }
        protected internal override void OnDetached() { Physics2DTriggers.Unregister(this); base.OnDetached(); }
    }
}
