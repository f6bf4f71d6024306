// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode), written from the game's calls.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>Scenes are built by the host: a load takes effect at the end of the frame, then sceneLoaded is raised.</summary>
    public static class SceneManager
    {
        internal static string activeScene = "";

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return new Scene(activeScene);
        }

        /// <summary>Loads the scene at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Runtime.pendingScene = sceneName;
        }

        /// <summary>Destroys the objects of the old scene, keeps DontDestroyOnLoad ones, and raises sceneLoaded.</summary>
        internal static void Load(string sceneName)
        {
            Runtime.DestroySceneObjects();
            activeScene = sceneName;
            sceneLoaded?.Invoke(new Scene(sceneName), LoadSceneMode.Single);
        }
    }
}
