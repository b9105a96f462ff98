// Stand-in for UnityEngine.SceneManagement (no Unity here): the active scene's name and Single loads through EngineHost.Scenes.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name
        {
            get { return sceneName ?? ""; }
        }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public static class SceneManager
    {
        internal static Scene activeScene = new Scene("");

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        // Happens at the end of the current frame.
        public static void LoadScene(string sceneName)
        {
            EngineHost.PendingSceneLoad = sceneName;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            EngineHost.PendingSceneLoad = sceneName;
        }

        // Parks (progress 0.9) until allowSceneActivation is true, then loads at the start of the next frame.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            SceneLoadOperation op = new SceneLoadOperation(sceneName);
            EngineHost.PendingAsyncLoads.Add(op);
            return op;
        }
    }
}

namespace UnityEngine
{
    internal sealed class SceneLoadOperation : AsyncOperation
    {
        internal readonly string sceneName;

        internal SceneLoadOperation(string sceneName)
        {
            this.sceneName = sceneName;
            progressField = 0.9f;
        }
    }
}
