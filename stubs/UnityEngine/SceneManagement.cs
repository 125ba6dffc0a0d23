// Stand-in for Unity's SceneManager. Not Unity: LoadScene ends the frame, destroys the scene's objects
// but DontDestroyOnLoad ones, runs the builder the host registered for the name, then raises
// sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return true; } }
        public bool IsValid() { return name != null; }
    }

    public static class SceneManager
    {
        public static UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { Engine.RequestScene(sceneName); return new AsyncOperation(); }
        internal static void RaiseLoaded()
        {
            try { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); }
            catch (System.Exception ex) { Debug.LogException(ex); }
        }
    }
}
