using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework.Resource;
using UnityGameFramework.Runtime;

namespace GameFramework.Config
{
    /// <summary>
    /// 配置管理器
    /// 通过资源管理器加载程序集里所有的配置表,再交给配置助手解析和登记
    /// </summary>
    internal sealed class ConfigManager : GameFrameworkModule, IConfigManager
    {
        private readonly Dictionary<Type, ConfigData> m_ConfigDatas;
        private readonly LoadAssetCallbacks m_LoadAssetCallbacks;
        private IConfigHelper m_ConfigHelper;
        private IResourceManager m_ResourceManager;

        /// <summary>
        /// 是否调用过PreLoadAllConfig
        /// </summary>
        private bool m_IsPreloadStarted;

        /// <summary>
        /// 还没加载回来的配置表数量
        /// </summary>
        private int m_WaitingCount;

        public ConfigManager()
        {
            m_ConfigDatas = new Dictionary<Type, ConfigData>();
            m_LoadAssetCallbacks = new LoadAssetCallbacks(LoadConfigSuccessCallback, LoadConfigFailureCallback);
            m_ConfigHelper = null;
            m_ResourceManager = null;
            m_IsPreloadStarted = false;
            m_WaitingCount = 0;
        }

        public int ConfigDataCount
        {
            get
            {
                return m_ConfigDatas.Count;
            }
        }

        internal override void Update(float elapseSeconds, float realElapseSeconds)
        {
            // 加载由资源管理器回调推进,每帧没有要做的事
        }

        internal override void Shutdown()
        {
            foreach (ConfigData configData in m_ConfigDatas.Values)
            {
                configData.Clear();
            }

            m_ConfigDatas.Clear();
            m_IsPreloadStarted = false;
            m_WaitingCount = 0;
        }

        public void SetConfigDataHelper(IConfigHelper configHelper)
        {
            if (configHelper == null)
            {
                throw new GameFrameworkException("Config helper is invalid.");
            }

            m_ConfigHelper = configHelper;
        }

        public void SetResourceManager(IResourceManager resourceManager)
        {
            if (resourceManager == null)
            {
                throw new GameFrameworkException("Resource manager is invalid.");
            }

            m_ResourceManager = resourceManager;
        }

        /// <summary>
        /// 找出程序集里所有非抽象的配置表类型,逐个从助手给的路径加载
        /// 资源的userData是配置表类型,加载回来后由助手创建并登记
        /// </summary>
        public void PreLoadAllConfig()
        {
            if (m_ConfigHelper == null)
            {
                throw new GameFrameworkException("You must set config helper first.");
            }

            if (m_ResourceManager == null)
            {
                throw new GameFrameworkException("You must set resource manager first.");
            }

            List<Type> configTypes = typeof(ConfigData).Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && typeof(ConfigData).IsAssignableFrom(t))
                .OrderBy(t => t.FullName, StringComparer.Ordinal)
                .ToList();

            m_IsPreloadStarted = true;
            m_WaitingCount += configTypes.Count;
            foreach (Type configType in configTypes)
            {
                m_ResourceManager.LoadAsset(m_ConfigHelper.GetConfigPath(configType), m_LoadAssetCallbacks, configType);
            }
        }

        /// <summary>
        /// 每张表都加载回来(成功或失败)后为true;失败的表会记错误日志
        /// </summary>
        public bool IsLoadDone()
        {
            return m_IsPreloadStarted && m_WaitingCount <= 0;
        }

        public T GetData<T>() where T : ConfigData
        {
            ConfigData configData;
            if (m_ConfigDatas.TryGetValue(typeof(T), out configData))
            {
                return (T)configData;
            }

            return null;
        }

        /// <summary>
        /// 登记配置表,同一类型再次登记时替换旧表
        /// </summary>
        public void AddData(ConfigData configData, Type configType)
        {
            if (configData == null)
            {
                throw new GameFrameworkException("Config data is invalid.");
            }

            if (configType == null)
            {
                throw new GameFrameworkException("Config type is invalid.");
            }

            ConfigData oldConfigData;
            if (m_ConfigDatas.TryGetValue(configType, out oldConfigData) && oldConfigData != configData)
            {
                Log.Warning(string.Format("Config '{0}' is replaced.", configType.FullName));
                oldConfigData.Clear();
            }

            m_ConfigDatas[configType] = configData;
        }

        private void LoadConfigSuccessCallback(string assetName, object asset, float duration, object userData)
        {
            Type configType = (Type)userData;
            try
            {
                m_ConfigHelper.CreateConfigData(this, asset, configType);
            }
            catch (Exception exception)
            {
                Log.Error(string.Format("Create config '{0}' from '{1}' failure: {2}", configType.FullName, assetName, exception));
            }
            finally
            {
                m_WaitingCount--;
            }
        }

        private void LoadConfigFailureCallback(string assetName, LoadResourceStatus status, string errorMessage, object userData)
        {
            Type configType = userData as Type;
            Log.Error(string.Format("Load config '{0}' from '{1}' failure, status '{2}', error message '{3}'.",
                configType != null ? configType.FullName : "<unknown>", assetName, status, errorMessage));
            m_WaitingCount--;
        }
    }
}
