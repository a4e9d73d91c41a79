// Stand-in for the Unity engine: scenes registered by the host in build order, loaded at the end of a frame.
// Only what the game's scripts call, plus the host's SceneManager.Register.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static (string name, Action build)[] scenes = { };
        static Scene active = new Scene { buildIndex = -1 };
        static int pending = -1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // Starts the world afresh, with no object and no scene loaded; objects made before the first load are assets.
        public static void Register(params (string name, Action build)[] buildOrder)
        {
            scenes = buildOrder;
            active = new Scene { buildIndex = -1 };
            pending = -1;
            sceneLoaded = null;
            GameObject.all.Clear();
            MonoBehaviour.Reset();
            Rigidbody.Reset();
            Application.Reset();
        }

        public static void LoadScene(string sceneName) => LoadScene(Array.FindIndex(scenes, s => s.name == sceneName));

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        public static Scene GetActiveScene() => active;

        // Destroys every object not kept across loads, makes the new scene's objects, tells the listeners and starts them.
        internal static void LoadPending()
        {
            if (pending < 0) return;
            GameObject.all.Where(g => g.transform.parent == null && !g.kept).ToList().ForEach(Object.Destroy);
            active = new Scene { name = scenes[pending].name, buildIndex = pending };
            pending = -1;
            scenes[active.buildIndex].build();
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
            MonoBehaviour.SendAll(null);
        }
    }
}
