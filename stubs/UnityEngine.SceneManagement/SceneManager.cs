// Stand-in for the Unity engine's scene loading (UnityEngine.SceneManagement): scenes by build
// index, built by the host's registered methods (Engine.RegisterScene). Loads happen at the end
// of the frame; an async load holds at progress 0.9 until allowSceneActivation.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int buildIndex;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.activeScene }; }

        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(sceneBuildIndex); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation op = new AsyncOperation { buildIndex = sceneBuildIndex };
            Engine.pendingAsync = op;
            return op;
        }
    }
}
