// Stand-in for the Unity engine's SceneManager: scenes are built by the builders that the Host
// registers with Engine.AddScene. Not the engine.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; private set; }
        public Scene(string name) : this() { this.name = name; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }
        public static Scene GetActiveScene() { return Engine.activeScene; }

        internal static void RaiseLoaded(Scene scene)
        {
            if (sceneLoaded != null)
                sceneLoaded(scene, LoadSceneMode.Single);
        }
    }
}
