// Stand-in for UnityEngine.SceneManagement: a scene is the host's builder for its name. LoadScene takes effect
// at the frame's end: everything not kept by DontDestroyOnLoad is destroyed, then the builder runs.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pending;
        static Scene active;

        // Host only: the builder that creates a scene's objects
        public static void AddScene(string name, Action builder)
        {
            builders[name] = builder;
        }

        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pending = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        internal static void ApplyPendingLoad()
        {
            if (pending == null)
            {
                return;
            }
            string name = pending;
            pending = null;
            Host.Unload(false);
            active.name = name;
            builders[name]();
        }

        internal static void Reset()
        {
            pending = null;
            active.name = null;
        }
    }
}
