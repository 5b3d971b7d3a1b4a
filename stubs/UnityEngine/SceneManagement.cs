// Stand-in for Unity's UnityEngine.SceneManagement: scenes built from the plain scene files that the host
// names in Engine.Scenes. A load is built at the start of the next frame (Awake/OnEnable then; Start and
// Update in that same frame) and its operation is done at that frame's end.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        private sealed class SceneLoad : AsyncOperation
        {
            public string Name;
            public LoadSceneMode Mode;
            public bool Found;
            public bool Built;

            internal override bool Ready() => !Found || Built;
        }

        private static readonly List<SceneLoad> s_Loads = new List<SceneLoad>();

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        /// <summary>
        /// Loads a scene named in Engine.Scenes. An unknown scene logs an error and gives an operation that
        /// finishes with allowSceneActivation false (nothing to activate). While allowSceneActivation is false
        /// a known scene waits at progress 0.9, as in Unity.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            SceneLoad load = new SceneLoad { Name = sceneName, Mode = mode };
            load.Found = FindFile(sceneName) != null;
            if (!load.Found)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                load.SetAllowSceneActivationInternal(false);
                return load;
            }
            s_Loads.Add(load);
            return load;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);

        private static string FindFile(string sceneName)
        {
            if (sceneName == null)
            {
                return null;
            }
            if (!Engine.Scenes.TryGetValue(sceneName, out string file) &&
                !Engine.Scenes.TryGetValue(Path.GetFileNameWithoutExtension(sceneName), out file))
            {
                return null;
            }
            return File.Exists(file) ? file : null;
        }

        // Start of a frame: builds the scenes whose loads were asked for before it and may activate.
        internal static void ProcessLoads()
        {
            foreach (SceneLoad load in s_Loads.ToArray())
            {
                if (!load.allowSceneActivation)
                {
                    load.progress = 0.9f;
                    continue;
                }
                s_Loads.Remove(load);
                Build(load);
            }
        }

        private static void Build(SceneLoad load)
        {
            if (load.Mode == LoadSceneMode.Single)
            {
                // Single replaces what is loaded, except objects kept by DontDestroyOnLoad.
                foreach (GameObject go in Engine.LiveObjects())
                {
                    if (go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
                    {
                        Engine.DestroyNow(go);
                    }
                }
            }
            try
            {
                PlainAssetLoader.LoadScene(FindFile(load.Name));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            load.Built = true;
        }
    }
}
