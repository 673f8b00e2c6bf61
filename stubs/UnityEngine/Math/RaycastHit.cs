// Stand-in for Unity's UnityEngine (engine not available here): RaycastHit, filled by Physics.Raycast(All).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }
}
