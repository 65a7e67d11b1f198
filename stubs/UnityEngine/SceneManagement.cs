// Stand-in for the Unity engine (UnityEngine.SceneManagement): loading a scene destroys the
// objects of the one before (but those kept with DontDestroyOnLoad) and asks the scene builder
// of the stand-in for the new one (engine scenes are not written: SceneManager.Builder makes them).
using System;

namespace UnityEngine
{
    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => name != null;
        public int buildIndex => 0;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene sActive;
        /// <summary>Builds the root objects of the named scene (set by the stand-in's scene builder).</summary>
        public static Action<string> Builder;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => sActive;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (Builder == null) throw new InvalidOperationException($"Scene '{sceneName}' couldn't be loaded: no scene builder");
            Debug.Log($"LoadScene {sceneName}");
            if (mode == LoadSceneMode.Single) EngineLoop.UnloadScene();
            sActive = new Scene { name = sceneName };
            Builder(sceneName);
            sceneLoaded?.Invoke(sActive, mode);
        }

        /// <summary>The scene is built at the end of the frame after the call, then the operation is done.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            EngineLoop.After(0.01f, () => { LoadScene(sceneName, mode); op.Done(); });
            return op;
        }
    }
}
