/*
 * Loads every config table. PreLoadAllConfig finds each concrete ConfigData type in the assembly
 * and asks the resource manager for its asset, passing the type as userData. On success the config
 * helper builds the table and registers it with AddData. Every callback, success or failure,
 * lowers the waiting count, so IsLoadDone turns true after all tables have answered. The helper
 * and resource manager must be set before preloading.
 */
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
        /// <summary>
        /// One table per type; AddData overwrites an earlier table of the same type.
        /// </summary>
        private readonly Dictionary<Type, ConfigData> m_ConfigDatas = new Dictionary<Type, ConfigData>();
        /// <summary>
        /// Built once in the constructor and shared by every LoadAsset call.
        /// </summary>
        private readonly LoadAssetCallbacks m_LoadAssetCallbacks;
        private IConfigHelper m_ConfigHelper;
        private IResourceManager m_ResourceManager;

        /// <summary>
        /// 还没加载回来的配置表数量
        /// </summary>
        private int m_WaitingCount;

        public ConfigManager()
        {
            m_LoadAssetCallbacks = new LoadAssetCallbacks(LoadConfigSuccessCallback, LoadConfigFailureCallback);
        }

        public int ConfigDataCount => m_ConfigDatas.Count;

        public void SetConfigDataHelper(IConfigHelper configHelper)
        {
            m_ConfigHelper = configHelper;
        }

        public void SetResourceManager(IResourceManager resourceManager)
        {
            m_ResourceManager = resourceManager;
        }

        /// <summary>
        /// 逐个加载程序集里所有非抽象的配置表类型,资源的userData是配置表类型
        /// </summary>
        public void PreLoadAllConfig()
        {
            // Ordinal sorting by full name starts the loads in the same order on every run.
            List<Type> configTypes = typeof(ConfigData).Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && typeof(ConfigData).IsAssignableFrom(t))
                .OrderBy(t => t.FullName, StringComparer.Ordinal)
                .ToList();

            // The whole count is added before any load starts. A callback that arrives during the
            // loop therefore cannot bring the count to zero early. For example, 3 tables give a
            // count of 3, and it reaches 0 after the third callback.
            m_WaitingCount += configTypes.Count;
            foreach (Type configType in configTypes)
            {
                m_ResourceManager.LoadAsset(m_ConfigHelper.GetConfigPath(configType), m_LoadAssetCallbacks, configType);
            }
        }

        /// <summary>
        /// 每张表都加载回来(成功或失败)后为true
        /// </summary>
        public bool IsLoadDone()
        {
            // Also true before PreLoadAllConfig is called, when the count is still 0.
            return m_WaitingCount <= 0;
        }

        public T GetData<T>() where T : ConfigData
        {
            // Returns null when the table has not been registered.
            return m_ConfigDatas.TryGetValue(typeof(T), out ConfigData configData) ? (T)configData : null;
        }

        public void AddData(ConfigData configData, Type configType)
        {
            m_ConfigDatas[configType] = configData;
        }

        private void LoadConfigSuccessCallback(string assetName, object asset, float duration, object userData)
        {
            // A table counts as answered before it is built.
            m_WaitingCount--;
            m_ConfigHelper.CreateConfigData(this, asset, (Type)userData);
        }

        private void LoadConfigFailureCallback(string assetName, LoadResourceStatus status, string errorMessage, object userData)
        {
            // A failed table is still counted as answered, so IsLoadDone can become true with that
            // table missing.
            m_WaitingCount--;
            Log.Error("Load config '{0}' failure, status '{1}', error message '{2}'.", assetName, status, errorMessage);
        }
    }
}
