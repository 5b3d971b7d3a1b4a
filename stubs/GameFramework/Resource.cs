// Stand-in for the game framework's resources: GameFramework.Resource (status enums, load
// callbacks, agent helper event args, the resource manager module that queues asset and scene
// loads and runs each through a load agent helper) and UnityGameFramework.Runtime
// (LoadResourceAgentHelperBase, ResourceComponent).
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Resource;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace GameFramework.Resource
{
    /// <summary>
    /// Only TypeError is defined here, while the framework's status enum also has Success, NotExist
    /// and other values. The rest of the file imitates loading with a plain first-in, first-out
    /// queue that agents take from, without the framework's task priorities or dependency loading.
    /// </summary>
    public enum LoadResourceStatus : byte
    {
        TypeError
    }

    public enum LoadResourceProgress : byte
    {
        LoadResource
    }

    public delegate void LoadAssetSuccessCallback(string assetName, object asset, float duration, object userData);

    public delegate void LoadAssetFailureCallback(string assetName, LoadResourceStatus status, string errorMessage, object userData);

    public delegate void LoadSceneSuccessCallback(string sceneAssetName, float duration, object userData);

    public delegate void LoadSceneFailureCallback(string sceneAssetName, LoadResourceStatus status, string errorMessage, object userData);

    public sealed class LoadAssetCallbacks
    {
        /// <summary>
        /// This stub accepts a null success callback, while the framework's constructor throws a
        /// GameFrameworkException for one.
        /// </summary>
        public LoadAssetCallbacks(LoadAssetSuccessCallback loadAssetSuccessCallback, LoadAssetFailureCallback loadAssetFailureCallback = null)
        {
            LoadAssetSuccessCallback = loadAssetSuccessCallback;
            LoadAssetFailureCallback = loadAssetFailureCallback;
        }

        public LoadAssetSuccessCallback LoadAssetSuccessCallback { get; }

        public LoadAssetFailureCallback LoadAssetFailureCallback { get; }
    }

    public sealed class LoadSceneCallbacks
    {
        /// <summary>
        /// A null success callback is accepted here as well, while the framework throws for it.
        /// </summary>
        public LoadSceneCallbacks(LoadSceneSuccessCallback loadSceneSuccessCallback, LoadSceneFailureCallback loadSceneFailureCallback = null)
        {
            LoadSceneSuccessCallback = loadSceneSuccessCallback;
            LoadSceneFailureCallback = loadSceneFailureCallback;
        }

        public LoadSceneSuccessCallback LoadSceneSuccessCallback { get; }

        public LoadSceneFailureCallback LoadSceneFailureCallback { get; }
    }

    /// <summary>
    /// Progress report from an agent helper; nothing here reads the progress.
    /// </summary>
    public sealed class LoadResourceAgentHelperUpdateEventArgs : GameFrameworkEventArgs
    {
        /// <summary>
        /// The type and progress arguments are dropped here, while the framework's args keep them
        /// as Type and Progress.
        /// </summary>
        public static LoadResourceAgentHelperUpdateEventArgs Create(LoadResourceProgress type, float progress)
        {
            return ReferencePool.Acquire<LoadResourceAgentHelperUpdateEventArgs>();
        }

        public override void Clear()
        {
        }
    }

    public sealed class LoadResourceAgentHelperLoadCompleteEventArgs : GameFrameworkEventArgs
    {
        public object Asset { get; private set; }

        public static LoadResourceAgentHelperLoadCompleteEventArgs Create(object asset)
        {
            LoadResourceAgentHelperLoadCompleteEventArgs e = ReferencePool.Acquire<LoadResourceAgentHelperLoadCompleteEventArgs>();
            e.Asset = asset;
            return e;
        }

        public override void Clear()
        {
            Asset = null;
        }
    }

    public sealed class LoadResourceAgentHelperErrorEventArgs : GameFrameworkEventArgs
    {
        public LoadResourceStatus Status { get; private set; }

        public string ErrorMessage { get; private set; }

        public static LoadResourceAgentHelperErrorEventArgs Create(LoadResourceStatus status, string errorMessage)
        {
            LoadResourceAgentHelperErrorEventArgs e = ReferencePool.Acquire<LoadResourceAgentHelperErrorEventArgs>();
            e.Status = status;
            e.ErrorMessage = errorMessage;
            return e;
        }

        /// <summary>
        /// Status keeps its last value here, while the framework's Clear resets it along with
        /// ErrorMessage.
        /// </summary>
        public override void Clear()
        {
            ErrorMessage = null;
        }
    }

    public interface IResourceManager
    {
        void AddLoadResourceAgentHelper(LoadResourceAgentHelperBase loadResourceAgentHelper);

        void LoadAsset(string assetName, LoadAssetCallbacks loadAssetCallbacks, object userData);

        void LoadAsset(string assetName, Type assetType, LoadAssetCallbacks loadAssetCallbacks, object userData);

        void LoadScene(string sceneAssetName, LoadSceneCallbacks loadSceneCallbacks, object userData);
    }

    /// <summary>
    /// Load tasks wait in order until an agent is free; the manager's update hands them out. A
    /// finished agent is reset and free again before the caller's callback runs.
    /// </summary>
    internal sealed class ResourceManager : GameFrameworkModule, IResourceManager
    {
        private sealed class LoadTask
        {
            public string AssetName;
            public Type AssetType;
            public bool IsScene;
            public LoadAssetCallbacks AssetCallbacks;
            public LoadSceneCallbacks SceneCallbacks;
            public object UserData;
            public float StartTime;
        }

        private sealed class LoadAgent
        {
            private readonly ResourceManager m_Manager;
            private readonly LoadResourceAgentHelperBase m_Helper;

            public LoadAgent(ResourceManager manager, LoadResourceAgentHelperBase helper)
            {
                m_Manager = manager;
                m_Helper = helper;
                m_Helper.LoadResourceAgentHelperUpdate += (sender, e) => { };
                m_Helper.LoadResourceAgentHelperLoadComplete += OnLoadComplete;
                m_Helper.LoadResourceAgentHelperError += OnError;
            }

            public LoadTask Task { get; private set; }

            public void Start(LoadTask task)
            {
                Task = task;
                task.StartTime = m_Manager.m_Time;
                m_Helper.LoadAsset(task.AssetName, task.AssetType, task.IsScene);
            }

            private LoadTask Stop()
            {
                LoadTask task = Task;
                Task = null;
                m_Helper.Reset();
                return task;
            }

            private void OnLoadComplete(object sender, LoadResourceAgentHelperLoadCompleteEventArgs e)
            {
                LoadTask task = Stop();
                float duration = m_Manager.m_Time - task.StartTime;
                if (task.IsScene)
                {
                    task.SceneCallbacks.LoadSceneSuccessCallback(task.AssetName, duration, task.UserData);
                }
                else
                {
                    task.AssetCallbacks.LoadAssetSuccessCallback(task.AssetName, e.Asset, duration, task.UserData);
                }
            }

            private void OnError(object sender, LoadResourceAgentHelperErrorEventArgs e)
            {
                LoadTask task = Stop();
                if (task.IsScene && task.SceneCallbacks.LoadSceneFailureCallback != null)
                {
                    task.SceneCallbacks.LoadSceneFailureCallback(task.AssetName, e.Status, e.ErrorMessage, task.UserData);
                }
                else if (!task.IsScene && task.AssetCallbacks.LoadAssetFailureCallback != null)
                {
                    task.AssetCallbacks.LoadAssetFailureCallback(task.AssetName, e.Status, e.ErrorMessage, task.UserData);
                }
                else
                {
                    Log.Error("Load '{0}' failure, status '{1}', error message '{2}'.", task.AssetName, e.Status, e.ErrorMessage);
                }
            }
        }

        private readonly List<LoadAgent> m_Agents = new List<LoadAgent>();
        private readonly Queue<LoadTask> m_WaitingTasks = new Queue<LoadTask>();
        private float m_Time;

        internal override int Priority => 70;

        public void AddLoadResourceAgentHelper(LoadResourceAgentHelperBase loadResourceAgentHelper)
        {
            m_Agents.Add(new LoadAgent(this, loadResourceAgentHelper));
        }

        public void LoadAsset(string assetName, LoadAssetCallbacks loadAssetCallbacks, object userData)
        {
            LoadAsset(assetName, null, loadAssetCallbacks, userData);
        }

        /// <summary>
        /// Neither this method nor LoadScene checks for an empty name or null callbacks, while the
        /// framework's manager throws for them.
        /// </summary>
        public void LoadAsset(string assetName, Type assetType, LoadAssetCallbacks loadAssetCallbacks, object userData)
        {
            m_WaitingTasks.Enqueue(new LoadTask { AssetName = assetName, AssetType = assetType, AssetCallbacks = loadAssetCallbacks, UserData = userData });
        }

        public void LoadScene(string sceneAssetName, LoadSceneCallbacks loadSceneCallbacks, object userData)
        {
            m_WaitingTasks.Enqueue(new LoadTask { AssetName = sceneAssetName, IsScene = true, SceneCallbacks = loadSceneCallbacks, UserData = userData });
        }

        internal override void Update(float elapseSeconds, float realElapseSeconds)
        {
            m_Time += realElapseSeconds;
            foreach (LoadAgent agent in m_Agents)
            {
                if (m_WaitingTasks.Count == 0)
                {
                    break;
                }

                if (agent.Task == null)
                {
                    agent.Start(m_WaitingTasks.Dequeue());
                }
            }
        }
    }
}

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Loads one asset or scene at a time and reports through its three events; made by
    /// ResourceComponent as a child object.
    /// </summary>
    public abstract class LoadResourceAgentHelperBase : MonoBehaviour
    {
        public abstract event EventHandler<LoadResourceAgentHelperUpdateEventArgs> LoadResourceAgentHelperUpdate;

        public abstract event EventHandler<LoadResourceAgentHelperLoadCompleteEventArgs> LoadResourceAgentHelperLoadComplete;

        public abstract event EventHandler<LoadResourceAgentHelperErrorEventArgs> LoadResourceAgentHelperError;

        public abstract void LoadAsset(string assetName, Type assetType, bool isScene);

        public abstract void Reset();
    }

    /// <summary>
    /// Loads assets from Resources (and scenes) through the resource manager. Start makes three
    /// DefaultLoadResourceAgentHelper agents as child objects and hands them over.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class ResourceComponent : GameFrameworkComponent
    {
        private IResourceManager m_ResourceManager = null;

        protected override void Awake()
        {
            base.Awake();
            m_ResourceManager = GameFrameworkEntry.GetModule<IResourceManager>();
        }

        private void Start()
        {
            // The agent count is fixed at three here, while the framework's component reads it
            // from a serialized field.
            for (int i = 0; i < 3; i++)
            {
                LoadResourceAgentHelperBase helper = new GameObject("Load Resource Agent Helper - " + i).AddComponent<DefaultLoadResourceAgentHelper>();
                helper.transform.SetParent(transform);
                m_ResourceManager.AddLoadResourceAgentHelper(helper);
            }
        }

        /// <summary>
        /// Loads go in order; the priority is not used.
        /// </summary>
        public void LoadAsset(string assetName, Type assetType, int priority, LoadAssetCallbacks loadAssetCallbacks, object userData = null)
        {
            m_ResourceManager.LoadAsset(assetName, assetType, loadAssetCallbacks, userData);
        }

        public void LoadAsset<T>(string assetName, LoadAssetCallbacks loadAssetCallbacks, object userData = null) where T : UnityEngine.Object
        {
            m_ResourceManager.LoadAsset(assetName, typeof(T), loadAssetCallbacks, userData);
        }
    }
}
