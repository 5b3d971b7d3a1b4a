// Stand-in for the Unity game framework's UnityGameFramework.Runtime.SceneComponent: scenes load
// through the resource manager's agents and count as loaded once their behaviours have updated.
using System.Collections.Generic;
using GameFramework;
using GameFramework.Resource;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    [DisallowMultipleComponent]
    public sealed class SceneComponent : GameFrameworkComponent
    {
        private IResourceManager m_ResourceManager = null;
        private LoadSceneCallbacks m_LoadSceneCallbacks = null;
        private readonly HashSet<string> m_LoadingSceneAssetNames = new HashSet<string>();

        /// <summary>
        /// Scene name -> Time.frameCount of the frame its load completed.
        /// </summary>
        private readonly Dictionary<string, int> m_LoadedSceneFrames = new Dictionary<string, int>();

        protected override void Awake()
        {
            base.Awake();
            m_ResourceManager = GameFrameworkEntry.GetModule<IResourceManager>();
            m_LoadSceneCallbacks = new LoadSceneCallbacks(OnLoadSceneSuccess, OnLoadSceneFailure);
        }

        /// <summary>
        /// Starts loading the scene (added to the scenes already loaded); a scene that is loading
        /// or loaded is not loaded again.
        /// </summary>
        public void LoadScene(string sceneAssetName, object userData = null)
        {
            if (string.IsNullOrEmpty(sceneAssetName))
            {
                Log.Error("Scene asset name is invalid.");
                return;
            }

            if (m_LoadingSceneAssetNames.Contains(sceneAssetName) || m_LoadedSceneFrames.ContainsKey(sceneAssetName))
            {
                Log.Error("Scene asset '{0}' is being loaded or already loaded.", sceneAssetName);
                return;
            }

            m_LoadingSceneAssetNames.Add(sceneAssetName);
            m_ResourceManager.LoadScene(sceneAssetName, m_LoadSceneCallbacks, userData);
        }

        public bool SceneIsLoading(string sceneAssetName)
        {
            return m_LoadingSceneAssetNames.Contains(sceneAssetName);
        }

        /// <summary>
        /// True from the second frame after the load completed, so every behaviour of the scene
        /// has had its Start and a whole frame's Update first.
        /// </summary>
        public bool SceneIsLoaded(string sceneAssetName)
        {
            return sceneAssetName != null && m_LoadedSceneFrames.TryGetValue(sceneAssetName, out int frame) && Time.frameCount >= frame + 2;
        }

        public string[] GetLoadedSceneAssetNames()
        {
            List<string> names = new List<string>();
            foreach (string name in m_LoadedSceneFrames.Keys)
            {
                if (SceneIsLoaded(name))
                {
                    names.Add(name);
                }
            }

            return names.ToArray();
        }

        private void OnLoadSceneSuccess(string sceneAssetName, float duration, object userData)
        {
            m_LoadingSceneAssetNames.Remove(sceneAssetName);
            m_LoadedSceneFrames[sceneAssetName] = Time.frameCount;
            Log.Debug("Load scene '{0}' success.", sceneAssetName);
        }

        private void OnLoadSceneFailure(string sceneAssetName, LoadResourceStatus status, string errorMessage, object userData)
        {
            m_LoadingSceneAssetNames.Remove(sceneAssetName);
            Log.Error("Load scene failure, scene asset name '{0}', status '{1}', error message '{2}'.", sceneAssetName, status, errorMessage);
        }
    }
}
