// Stand-in for Unity's UnityEngine (engine not available here): Material, a blank asset keeping a texture and a colour.
namespace UnityEngine
{
    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;

        public Material() { }
    }
}
