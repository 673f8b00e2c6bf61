// Stand-in for Unity's UnityEngine (engine not available here): Font, a blank asset.
namespace UnityEngine
{
    public class Font : Object
    {
        public Font() { }
    }
}
