// Stand-in for Unity's SceneManager. Not Unity: LoadScene ends the frame, destroys the scene's objects
// but DontDestroyOnLoad ones, runs the builder the host registered for the name, then raises
// sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
        internal static void RaiseLoaded()
        {
            try { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); }
            catch (System.Exception ex) { Debug.LogException(ex); }
        }
    }
}
