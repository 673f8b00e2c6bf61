// Stand-in for Unity's UnityEngine (engine not available here): Rigidbody2D; its velocity moves its object each frame
// (no gravity or collision response: the game's bodies only carry trigger colliders).
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        Vector2 m_Velocity;   // not serialized, as in Unity

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        protected internal override void OnAttached() { base.OnAttached(); Physics2DTriggers.Register(this); }
        protected internal override void OnDetached() { Physics2DTriggers.Unregister(this); base.OnDetached(); }

        internal void Move(float dt)
        {
            if (m_Velocity.x == 0f && m_Velocity.y == 0f) return;
            transform.position += (Vector3)(m_Velocity * dt);
        }
    }
}
