// Stand-in for Unity's UnityEngine.SceneManagement: scenes built from the plain scene files that the host
// names in Engine.Scenes. A load is built at the start of the next frame (Awake/OnEnable then; Start and
// Update in that same frame) and its operation is done at that frame's end.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Additive = 1
    }

    public static class SceneManager
    {
        private static readonly List<string> s_Loads = new List<string>();

        // An unknown scene logs an error and gives no operation (null), as in Unity.
        // Loaded scenes stay loaded (the callers load one scene at a time, or additively).
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Engine.Scenes.TryGetValue(sceneName, out string file))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            AsyncOperation load = new AsyncOperation();
            s_Loads.Add(file);
            return load;
        }

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Additive);

        // Start of a frame: builds the scenes asked for before it.
        internal static void ProcessLoads()
        {
            foreach (string file in s_Loads.ToArray())
            {
                s_Loads.Remove(file);
                PlainAssetLoader.LoadScene(file);
            }
        }
    }
}
