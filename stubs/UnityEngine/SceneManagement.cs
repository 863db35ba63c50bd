// Stand-in for Unity's scene management (UnityEngine.SceneManagement). Scenes are not written: a
// scene loads at the end of the frame that asks for it, drops what DontDestroyOnLoad does not
// keep, and is empty, except "Main", which holds one GameObject with the game's Main component.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded { get; internal set; }

        public bool IsValid() { return name != null; }
    }

    public static class SceneManager
    {
        private const string MainScene = "Main";

        private static Scene active;
        private static string pending;
        private static AsyncOperation pendingOperation;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetSceneByName(string name) { return active.name == name ? active : default(Scene); }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadSceneAsync(sceneName, mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            pending = sceneName;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        internal static void Reset()
        {
            active = default(Scene);
            pending = null;
        }

        internal static void LoadPending()
        {
            if (pending == null) {
                return;
            }
            var operation = pendingOperation;
            active = new Scene { name = pending, isLoaded = true };
            pending = null;
            Engine.UnloadScene();
            var main = active.name == MainScene ? Views.ComponentType(MainScene) : null;
            if (main != null) {
                new GameObject(MainScene, main);
            }
            operation.isDone = true;
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
