// Stand-in for the game framework's resources: GameFramework.Resource (status enums, load
// callbacks, agent helper event args, the resource manager module that queues asset and scene
// loads and runs each through a load agent helper) and UnityGameFramework.Runtime
// (LoadResourceAgentHelperBase, ResourceComponent).
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Resource;
using UnityEngine;

namespace GameFramework.Resource
{
    public enum LoadResourceStatus : byte
    {
        Success = 0,
        NotExist,
        NotReady,
        DependencyError,
        TypeError,
        AssetError
    }

    public enum LoadResourceProgress : byte
    {
        Unknown = 0,
        ReadResource,
        LoadResource,
        LoadAsset,
        LoadScene
    }

    public delegate void LoadAssetSuccessCallback(string assetName, object asset, float duration, object userData);

    public delegate void LoadAssetFailureCallback(string assetName, LoadResourceStatus status, string errorMessage, object userData);

    public delegate void LoadSceneSuccessCallback(string sceneAssetName, float duration, object userData);

    public delegate void LoadSceneFailureCallback(string sceneAssetName, LoadResourceStatus status, string errorMessage, object userData);

    public sealed class LoadAssetCallbacks
    {
        public LoadAssetCallbacks(LoadAssetSuccessCallback loadAssetSuccessCallback)
            : this(loadAssetSuccessCallback, null)
        {
        }

        public LoadAssetCallbacks(LoadAssetSuccessCallback loadAssetSuccessCallback, LoadAssetFailureCallback loadAssetFailureCallback)
        {
            if (loadAssetSuccessCallback == null)
            {
                throw new GameFrameworkException("Load asset success callback is invalid.");
            }

            LoadAssetSuccessCallback = loadAssetSuccessCallback;
            LoadAssetFailureCallback = loadAssetFailureCallback;
        }

        public LoadAssetSuccessCallback LoadAssetSuccessCallback { get; }

        public LoadAssetFailureCallback LoadAssetFailureCallback { get; }
    }

    public sealed class LoadSceneCallbacks
    {
        public LoadSceneCallbacks(LoadSceneSuccessCallback loadSceneSuccessCallback)
            : this(loadSceneSuccessCallback, null)
        {
        }

        public LoadSceneCallbacks(LoadSceneSuccessCallback loadSceneSuccessCallback, LoadSceneFailureCallback loadSceneFailureCallback)
        {
            if (loadSceneSuccessCallback == null)
            {
                throw new GameFrameworkException("Load scene success callback is invalid.");
            }

            LoadSceneSuccessCallback = loadSceneSuccessCallback;
            LoadSceneFailureCallback = loadSceneFailureCallback;
        }

        public LoadSceneSuccessCallback LoadSceneSuccessCallback { get; }

        public LoadSceneFailureCallback LoadSceneFailureCallback { get; }
    }

    public sealed class LoadResourceAgentHelperUpdateEventArgs : GameFrameworkEventArgs
    {
        public LoadResourceProgress Type { get; private set; }

        public float Progress { get; private set; }

        public static LoadResourceAgentHelperUpdateEventArgs Create(LoadResourceProgress type, float progress)
        {
            LoadResourceAgentHelperUpdateEventArgs e = ReferencePool.Acquire<LoadResourceAgentHelperUpdateEventArgs>();
            e.Type = type;
            e.Progress = progress;
            return e;
        }

        public override void Clear()
        {
            Type = LoadResourceProgress.Unknown;
            Progress = 0f;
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

        public override void Clear()
        {
            Status = LoadResourceStatus.Success;
            ErrorMessage = null;
        }
    }

    /// <summary>
    /// Loads one asset or scene at a time and reports through its three events.
    /// </summary>
    public interface ILoadResourceAgentHelper
    {
        event EventHandler<LoadResourceAgentHelperUpdateEventArgs> LoadResourceAgentHelperUpdate;

        event EventHandler<LoadResourceAgentHelperLoadCompleteEventArgs> LoadResourceAgentHelperLoadComplete;

        event EventHandler<LoadResourceAgentHelperErrorEventArgs> LoadResourceAgentHelperError;

        void LoadAsset(string assetName, Type assetType, bool isScene);

        void Reset();
    }

    public interface IResourceManager
    {
        int LoadResourceAgentHelperCount { get; }

        int FreeAgentCount { get; }

        int WaitingTaskCount { get; }

        void AddLoadResourceAgentHelper(ILoadResourceAgentHelper loadResourceAgentHelper);

        void LoadAsset(string assetName, LoadAssetCallbacks loadAssetCallbacks, object userData);

        void LoadAsset(string assetName, Type assetType, LoadAssetCallbacks loadAssetCallbacks, object userData);

        void LoadAsset(string assetName, Type assetType, int priority, LoadAssetCallbacks loadAssetCallbacks, object userData);

        void LoadScene(string sceneAssetName, LoadSceneCallbacks loadSceneCallbacks, object userData);

        void LoadScene(string sceneAssetName, int priority, LoadSceneCallbacks loadSceneCallbacks, object userData);
    }

    /// <summary>
    /// Load tasks wait in priority order (higher first, then first come) until an agent is free;
    /// the manager's update hands them out. A finished agent is reset and free again before the
    /// caller's callback runs.
    /// </summary>
    internal sealed class ResourceManager : GameFrameworkModule, IResourceManager
    {
        private sealed class LoadTask
        {
            public string AssetName;
            public Type AssetType;
            public bool IsScene;
            public int Priority;
            public LoadAssetCallbacks AssetCallbacks;
            public LoadSceneCallbacks SceneCallbacks;
            public object UserData;
            public float StartTime;
        }

        private sealed class LoadAgent
        {
            private readonly ResourceManager m_Manager;

            public LoadAgent(ResourceManager manager, ILoadResourceAgentHelper helper)
            {
                m_Manager = manager;
                Helper = helper;
                Helper.LoadResourceAgentHelperUpdate += OnUpdate;
                Helper.LoadResourceAgentHelperLoadComplete += OnLoadComplete;
                Helper.LoadResourceAgentHelperError += OnError;
            }

            public ILoadResourceAgentHelper Helper { get; }

            public LoadTask Task { get; private set; }

            public void Start(LoadTask task)
            {
                Task = task;
                task.StartTime = m_Manager.m_Time;
                Helper.LoadAsset(task.AssetName, task.AssetType, task.IsScene);
            }

            public void Stop()
            {
                if (Task != null)
                {
                    Task = null;
                    Helper.Reset();
                }
            }

            private void OnUpdate(object sender, LoadResourceAgentHelperUpdateEventArgs e)
            {
            }

            private void OnLoadComplete(object sender, LoadResourceAgentHelperLoadCompleteEventArgs e)
            {
                LoadTask task = Task;
                if (task == null)
                {
                    return;
                }

                Stop();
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
                LoadTask task = Task;
                if (task == null)
                {
                    return;
                }

                Stop();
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
                    UnityGameFramework.Runtime.Log.Error("Load '{0}' failure, status '{1}', error message '{2}'.", task.AssetName, e.Status, e.ErrorMessage);
                }
            }
        }

        private readonly List<LoadAgent> m_Agents = new List<LoadAgent>();
        private readonly List<LoadTask> m_WaitingTasks = new List<LoadTask>();
        private float m_Time;

        internal override int Priority => 70;

        public int LoadResourceAgentHelperCount => m_Agents.Count;

        public int FreeAgentCount => m_Agents.FindAll(a => a.Task == null).Count;

        public int WaitingTaskCount => m_WaitingTasks.Count;

        public void AddLoadResourceAgentHelper(ILoadResourceAgentHelper loadResourceAgentHelper)
        {
            if (loadResourceAgentHelper == null)
            {
                throw new GameFrameworkException("Load resource agent helper is invalid.");
            }

            m_Agents.Add(new LoadAgent(this, loadResourceAgentHelper));
        }

        public void LoadAsset(string assetName, LoadAssetCallbacks loadAssetCallbacks, object userData)
        {
            LoadAsset(assetName, null, 0, loadAssetCallbacks, userData);
        }

        public void LoadAsset(string assetName, Type assetType, LoadAssetCallbacks loadAssetCallbacks, object userData)
        {
            LoadAsset(assetName, assetType, 0, loadAssetCallbacks, userData);
        }

        public void LoadAsset(string assetName, Type assetType, int priority, LoadAssetCallbacks loadAssetCallbacks, object userData)
        {
            if (loadAssetCallbacks == null)
            {
                throw new GameFrameworkException("Load asset callbacks is invalid.");
            }

            AddTask(new LoadTask { AssetName = assetName, AssetType = assetType, Priority = priority, AssetCallbacks = loadAssetCallbacks, UserData = userData });
        }

        public void LoadScene(string sceneAssetName, LoadSceneCallbacks loadSceneCallbacks, object userData)
        {
            LoadScene(sceneAssetName, 0, loadSceneCallbacks, userData);
        }

        public void LoadScene(string sceneAssetName, int priority, LoadSceneCallbacks loadSceneCallbacks, object userData)
        {
            if (loadSceneCallbacks == null)
            {
                throw new GameFrameworkException("Load scene callbacks is invalid.");
            }

            AddTask(new LoadTask { AssetName = sceneAssetName, IsScene = true, Priority = priority, SceneCallbacks = loadSceneCallbacks, UserData = userData });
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
                    LoadTask task = m_WaitingTasks[0];
                    m_WaitingTasks.RemoveAt(0);
                    agent.Start(task);
                }
            }
        }

        internal override void Shutdown()
        {
            foreach (LoadAgent agent in m_Agents)
            {
                agent.Stop();
            }

            m_Agents.Clear();
            m_WaitingTasks.Clear();
        }

        private void AddTask(LoadTask task)
        {
            int index = m_WaitingTasks.FindIndex(t => t.Priority < task.Priority);
            if (index < 0)
            {
                m_WaitingTasks.Add(task);
            }
            else
            {
                m_WaitingTasks.Insert(index, task);
            }
        }
    }
}

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// A MonoBehaviour load agent helper, made by ResourceComponent as a child object.
    /// </summary>
    public abstract class LoadResourceAgentHelperBase : MonoBehaviour, ILoadResourceAgentHelper
    {
        public abstract event EventHandler<LoadResourceAgentHelperUpdateEventArgs> LoadResourceAgentHelperUpdate;

        public abstract event EventHandler<LoadResourceAgentHelperLoadCompleteEventArgs> LoadResourceAgentHelperLoadComplete;

        public abstract event EventHandler<LoadResourceAgentHelperErrorEventArgs> LoadResourceAgentHelperError;

        public abstract void LoadAsset(string assetName, Type assetType, bool isScene);

        public abstract void Reset();
    }

    /// <summary>
    /// Loads assets from Resources (and scenes) through the resource manager. Start makes
    /// m_LoadResourceAgentHelperCount agent helpers as child objects and hands them over.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class ResourceComponent : GameFrameworkComponent
    {
        [SerializeField]
        private int m_LoadResourceAgentHelperCount = 3;

        [SerializeField]
        private string m_LoadResourceAgentHelperTypeName = "UnityGameFramework.Runtime.DefaultLoadResourceAgentHelper";

        [SerializeField]
        private LoadResourceAgentHelperBase m_CustomLoadResourceAgentHelper = null;

        private IResourceManager m_ResourceManager = null;

        public int LoadResourceAgentHelperCount => m_ResourceManager.LoadResourceAgentHelperCount;

        public int WaitingTaskCount => m_ResourceManager.WaitingTaskCount;

        protected override void Awake()
        {
            base.Awake();
            m_ResourceManager = GameFrameworkEntry.GetModule<IResourceManager>();
        }

        private void Start()
        {
            for (int i = 0; i < m_LoadResourceAgentHelperCount; i++)
            {
                LoadResourceAgentHelperBase helper = Helper.CreateHelper(m_LoadResourceAgentHelperTypeName, m_CustomLoadResourceAgentHelper);
                if (helper == null)
                {
                    Log.Error("Can not create load resource agent helper.");
                    return;
                }

                helper.name = "Load Resource Agent Helper - " + i;
                Transform helperTransform = helper.transform;
                helperTransform.SetParent(transform);
                helperTransform.localScale = Vector3.one;
                m_ResourceManager.AddLoadResourceAgentHelper(helper);
            }
        }

        public void LoadAsset(string assetName, LoadAssetCallbacks loadAssetCallbacks, object userData = null)
        {
            m_ResourceManager.LoadAsset(assetName, null, 0, loadAssetCallbacks, userData);
        }

        public void LoadAsset(string assetName, Type assetType, LoadAssetCallbacks loadAssetCallbacks, object userData = null)
        {
            m_ResourceManager.LoadAsset(assetName, assetType, 0, loadAssetCallbacks, userData);
        }

        public void LoadAsset(string assetName, Type assetType, int priority, LoadAssetCallbacks loadAssetCallbacks, object userData = null)
        {
            m_ResourceManager.LoadAsset(assetName, assetType, priority, loadAssetCallbacks, userData);
        }

        public void LoadAsset<T>(string assetName, LoadAssetCallbacks loadAssetCallbacks, object userData = null) where T : UnityEngine.Object
        {
            m_ResourceManager.LoadAsset(assetName, typeof(T), 0, loadAssetCallbacks, userData);
        }
    }
}
