// Stand-in for Unity's UnityEngine (engine not available here): AudioClip, a blank clip with a name and a length.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] float m_Length = 1f;   // blank clips last one second

        public AudioClip() { }

        public float length { get { return m_Length; } }
    }
}
