/*
 * Loads one asset at a time without asset bundles: a scene goes through
 * SceneManager.LoadSceneAsync, and any other asset goes through Resources.LoadAsync. The pending
 * operation is kept in a field. Unity calls Update every frame, which polls the scene operation
 * first and then the resource request. Each poll raises a progress event when the reported
 * progress has moved, and a completion or error event once the operation is done. The three
 * handler fields back the overridden events, and LoadAsset starts nothing unless all three are
 * set. Each event args object comes from a pool and is released right after its handler returns.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GameFramework;
using GameFramework.Resource;
using Utility = GameFramework.Utility;
using System;

namespace UnityGameFramework.Runtime
{
    public class DefaultLoadResourceAgentHelper : LoadResourceAgentHelperBase
    {
        /// <summary>
        /// Pending scene load. It is set by LoadAsset, and UpdateAsyncOperation clears it after
        /// reporting a successful load.
        /// </summary>
        private AsyncOperation m_AsyncOperation = null;
        /// <summary>
        /// Pending non-scene load. It is cleared as soon as its done state is reported, so each
        /// request raises one completion or one error.
        /// </summary>
        private ResourceRequest m_ResourceRequest = null;
        /// <summary>
        /// Kept so the pollers can name the asset in their error messages.
        /// </summary>
        private string m_AssetName = null;
        /// <summary>
        /// Last progress value reported. Progress events fire only when the current value differs,
        /// so a load that stays at 0.5 for ten frames raises one event, not ten.
        /// </summary>
        private float m_LastProgress = 0f;
        private EventHandler<LoadResourceAgentHelperUpdateEventArgs> m_LoadResourceAgentHelperUpdateEventHandler = null;
        private EventHandler<LoadResourceAgentHelperLoadCompleteEventArgs> m_LoadResourceAgentHelperLoadCompleteEventHandler = null;
        private EventHandler<LoadResourceAgentHelperErrorEventArgs> m_LoadResourceAgentHelperErrorEventHandler = null;


        /// <summary>
        /// Runs both pollers every frame; when no operation is pending, each returns at once.
        /// </summary>
        private void Update()
        {
            UpdateAsyncOperation();
            UpdateResourceRequest();
        }


        /// <summary>
        /// The accessors only combine handlers into the private fields, which the load and poll
        /// code invoke directly.
        /// </summary>
        public override event EventHandler<LoadResourceAgentHelperUpdateEventArgs> LoadResourceAgentHelperUpdate
        {
            add
            {
                m_LoadResourceAgentHelperUpdateEventHandler += value;
            }
            remove
            {
                m_LoadResourceAgentHelperUpdateEventHandler -= value;
            }
        }

        public override event EventHandler<LoadResourceAgentHelperLoadCompleteEventArgs> LoadResourceAgentHelperLoadComplete
        {
            add
            {
                m_LoadResourceAgentHelperLoadCompleteEventHandler += value;
            }
            remove
            {
                m_LoadResourceAgentHelperLoadCompleteEventHandler -= value;
            }
        }

        public override event EventHandler<LoadResourceAgentHelperErrorEventArgs> LoadResourceAgentHelperError
        {
            add
            {
                m_LoadResourceAgentHelperErrorEventHandler += value;
            }
            remove
            {
                m_LoadResourceAgentHelperErrorEventHandler -= value;
            }
        }

        public override void LoadAsset(string assetName, Type assetType, bool isScene)
        {
            // Handlers are invoked later without null checks, so if any one is missing the load
            // stops here with a fatal log and raises no event.
            if (m_LoadResourceAgentHelperLoadCompleteEventHandler == null || m_LoadResourceAgentHelperUpdateEventHandler == null || m_LoadResourceAgentHelperErrorEventHandler == null)
            {
                Log.Fatal("Load resource agent helper handler is invalid.");
                return;
            }

            // A null or empty name is reported through the error event at once and leaves every
            // field unchanged.
            if (string.IsNullOrEmpty(assetName))
            {
                LoadResourceAgentHelperErrorEventArgs loadResourceAgentHelperErrorEventArgs = LoadResourceAgentHelperErrorEventArgs.Create(LoadResourceStatus.TypeError, "Can not load asset from asset bundle which child name is invalid.");
                m_LoadResourceAgentHelperErrorEventHandler(this, loadResourceAgentHelperErrorEventArgs);
                ReferencePool.Release(loadResourceAgentHelperErrorEventArgs);
                return;
            }

            // Stored before choosing a branch, so whichever poller runs can include the name in
            // its error text.
            m_AssetName = assetName;

            if (isScene)
            {
                // Additive mode loads the scene alongside the scenes already open.
                m_AsyncOperation = SceneManager.LoadSceneAsync(assetName, LoadSceneMode.Additive);
                // A scene that is not in the build gives no operation, so its error is raised now.
                if (m_AsyncOperation == null)
                {
                    LoadResourceAgentHelperErrorEventArgs loadResourceAgentHelperErrorEventArgs = LoadResourceAgentHelperErrorEventArgs.Create(LoadResourceStatus.TypeError, Utility.Text.Format("找不到场景 '{0}'", assetName));
                    m_LoadResourceAgentHelperErrorEventHandler(this, loadResourceAgentHelperErrorEventArgs);
                    ReferencePool.Release(loadResourceAgentHelperErrorEventArgs);
                }
            }
            else
            {
                // A null type uses the overload without a type filter.
                if (assetType != null)
                {
                    m_ResourceRequest = Resources.LoadAsync(assetName, assetType);
                }
                else
                {
                    m_ResourceRequest = Resources.LoadAsync(assetName);
                }

            }
        }

        /// <summary>
        /// Drops any pending operation and the stored progress, so the pollers stop reporting on
        /// it. Subscribed handlers stay in place.
        /// </summary>
        public override void Reset()
        {
            m_AssetName = null;
            m_LastProgress = 0f;
            m_AsyncOperation = null;
            m_ResourceRequest = null;

        }


        private void UpdateAsyncOperation()
        {
            if (m_AsyncOperation != null)
            {
                if (m_AsyncOperation.isDone)
                {
                    // A finished scene operation counts as loaded only when scene activation was
                    // allowed. Otherwise the error event is raised, and m_AsyncOperation is not
                    // cleared in that branch.
                    if (m_AsyncOperation.allowSceneActivation)
                    {
                        // Scene loads report completion with a null asset.
                        LoadResourceAgentHelperLoadCompleteEventArgs loadResourceAgentHelperLoadCompleteEventArgs = LoadResourceAgentHelperLoadCompleteEventArgs.Create(null);
                        m_LoadResourceAgentHelperLoadCompleteEventHandler(this, loadResourceAgentHelperLoadCompleteEventArgs);
                        ReferencePool.Release(loadResourceAgentHelperLoadCompleteEventArgs);

                        m_AssetName = null;
                        m_LastProgress = 0f;
                        m_AsyncOperation = null;
                    }
                    else
                    {
                        LoadResourceAgentHelperErrorEventArgs loadResourceAgentHelperErrorEventArgs = LoadResourceAgentHelperErrorEventArgs.Create(LoadResourceStatus.TypeError, Utility.Text.Format("找不到场景 '{0}'", m_AssetName));
                        m_LoadResourceAgentHelperErrorEventHandler(this, loadResourceAgentHelperErrorEventArgs);
                        ReferencePool.Release(loadResourceAgentHelperErrorEventArgs);
                    }
                    return;
                }

                // Progress is compared exactly. After reporting 0.3, a frame still at 0.3 raises
                // nothing, while a frame at 0.6 reports 0.6 and stores it.
                if (m_AsyncOperation.progress != m_LastProgress)
                {
                    m_LastProgress = m_AsyncOperation.progress;
                    LoadResourceAgentHelperUpdateEventArgs loadResourceAgentHelperUpdateEventArgs = LoadResourceAgentHelperUpdateEventArgs.Create(LoadResourceProgress.LoadResource, m_AsyncOperation.progress);
                    m_LoadResourceAgentHelperUpdateEventHandler(this, loadResourceAgentHelperUpdateEventArgs);
                    ReferencePool.Release(loadResourceAgentHelperUpdateEventArgs);
                }
            }
        }

        private void UpdateResourceRequest()
        {
            if (m_ResourceRequest != null)
            {
                if (m_ResourceRequest.isDone)
                {
                    // A done request with a null asset means nothing at that Resources path
                    // matched the requested type, which is reported as an error.
                    if (m_ResourceRequest.asset != null)
                    {
                        var loadResourceAgentHelperLoadCompleteEventArgs = LoadResourceAgentHelperLoadCompleteEventArgs.Create(m_ResourceRequest.asset);
                        m_LoadResourceAgentHelperLoadCompleteEventHandler(this, loadResourceAgentHelperLoadCompleteEventArgs);
                        ReferencePool.Release(loadResourceAgentHelperLoadCompleteEventArgs);
                    }
                    else
                    {
                        LoadResourceAgentHelperErrorEventArgs loadResourceAgentHelperErrorEventArgs = LoadResourceAgentHelperErrorEventArgs.Create(LoadResourceStatus.TypeError, Utility.Text.Format("找不到资源：{0}", m_AssetName));
                        m_LoadResourceAgentHelperErrorEventHandler(this, loadResourceAgentHelperErrorEventArgs);
                        ReferencePool.Release(loadResourceAgentHelperErrorEventArgs);
                    }

                    // State is cleared on both outcomes, so the next Update finds no request and
                    // stays silent.
                    m_AssetName = null;
                    m_LastProgress = 0f;
                    m_ResourceRequest = null;
                    return;
                }

                if (m_ResourceRequest.progress != m_LastProgress)
                {
                    m_LastProgress = m_ResourceRequest.progress;
                    var loadResourceAgentHelperUpdateEventArgs = LoadResourceAgentHelperUpdateEventArgs.Create(LoadResourceProgress.LoadResource, m_ResourceRequest.progress);
                    m_LoadResourceAgentHelperUpdateEventHandler(this, loadResourceAgentHelperUpdateEventArgs);
                    ReferencePool.Release(loadResourceAgentHelperUpdateEventArgs);
                }

            }
        }



    }
}
