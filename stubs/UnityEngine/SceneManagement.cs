// Stand-in for Unity's scene manager (UnityEngine.SceneManagement): the scene is replaced at the
// next frame through the builder that the host registered under its name.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            EngineHost.pendingScene = sceneName;
        }
    }
}
