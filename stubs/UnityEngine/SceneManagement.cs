// Stand-in for Unity's scene management (UnityEngine.SceneManagement): scenes are builders the host registers
// with UnityStandIn.Engine.RegisterScene (build index = registration order); a load happens at the end of the frame.
using UnityStandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;

        internal Scene(string name) => sceneName = name;

        public string name => sceneName ?? "";
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.activeScene;
        public static void LoadScene(string sceneName) => Engine.RequestScene(Engine.SceneIndex(sceneName), sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex, "#" + sceneBuildIndex);
    }
}
