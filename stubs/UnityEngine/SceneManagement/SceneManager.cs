// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager (engine not available here): loads the scenes registered
// through UnityEngine.Host.RegisterScene. LoadScene applies at the end of the current frame; LoadSceneAsync over the next one.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }

        public static void LoadScene(string sceneName) { Engine.RequestLoad(Engine.FindRegistered(sceneName, -1), sceneName, null); }

        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(Engine.FindRegistered(null, sceneBuildIndex), "#" + sceneBuildIndex, null); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.RequestLoad(Engine.FindRegistered(sceneName, -1), sceneName, op);
            return op;
        }
    }
}
