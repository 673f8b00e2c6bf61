// Stand-in for Unity's UnityEngine.SceneManagement.Scene (engine not available here): a handle to a registered scene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly Engine.SceneData data;

        internal Scene(Engine.SceneData data) { this.data = data; }

        public int buildIndex { get { return data == null ? -1 : data.buildIndex; } }

        public override bool Equals(object o) { return o is Scene s && s.data == data; }
        public override int GetHashCode() { return data == null ? 0 : data.GetHashCode(); }
    }
}
