// Stand-in for Unity's UnityEngine (engine not available here): Collider, base of the 3D colliders hit by Physics.Raycast.
namespace UnityEngine
{
    public class Collider : Behaviour
    {
        // World-space axis-aligned box of the collider.
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        protected internal override void OnAttached() { base.OnAttached(); Physics.Register(this); }
        protected internal override void OnDetached() { Physics.Unregister(this); base.OnDetached(); }
    }
}
