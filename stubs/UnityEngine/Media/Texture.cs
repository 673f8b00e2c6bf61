// Stand-in for Unity's UnityEngine (engine not available here): Texture, a blank image asset with a size.
namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] int m_Width = 1;
        [SerializeField] int m_Height = 1;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }
}
