// Stand-in for Unity's UnityEngine (engine not available here): Material, a blank asset keeping a texture and a colour.
namespace UnityEngine
{
    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;

        public Material() { }
        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            mainTexture = source.mainTexture;
            color = source.color;
        }
    }
}
