// Stand-in for Unity's scene loading (UnityEngine.SceneManagement); loads and unloads take effect
// at the end of the frame, as Engine.cs runs them.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.load(sceneName, mode == LoadSceneMode.Additive);
        }

        public static void LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.load(sceneName, mode == LoadSceneMode.Additive);
        }

        public static void UnloadSceneAsync(string sceneName)
        {
            Engine.unload(sceneName);
        }
    }
}
