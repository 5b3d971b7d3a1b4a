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

        /// <summary>
        /// Scene name -> Time.frameCount of the frame its load completed.
        /// </summary>
        private readonly Dictionary<string, int> m_LoadedSceneFrames = new Dictionary<string, int>();

        protected override void Awake()
        {
            base.Awake();
            m_ResourceManager = GameFrameworkEntry.GetModule<IResourceManager>();
            m_LoadSceneCallbacks = new LoadSceneCallbacks(OnLoadSceneSuccess);
        }

        /// <summary>
        /// Starts loading the scene, added to the scenes already loaded.
        /// </summary>
        public void LoadScene(string sceneAssetName)
        {
            m_ResourceManager.LoadScene(sceneAssetName, m_LoadSceneCallbacks, null);
        }

        /// <summary>
        /// True from the second frame after the load completed, so every behaviour of the scene
        /// has had its Start and a whole frame's Update first.
        /// </summary>
        public bool SceneIsLoaded(string sceneAssetName)
        {
            return m_LoadedSceneFrames.TryGetValue(sceneAssetName, out int frame) && Time.frameCount >= frame + 2;
        }

        private void OnLoadSceneSuccess(string sceneAssetName, float duration, object userData)
        {
            m_LoadedSceneFrames[sceneAssetName] = Time.frameCount;
            Log.Debug("Load scene '{0}' success.", sceneAssetName);
        }
    }
}
