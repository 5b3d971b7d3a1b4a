/*
 * Unity component that connects the framework's config manager to a scene object. Awake fetches
 * the manager module. Start then builds a config helper, places it under this object, and gives
 * the manager that helper plus the resource manager. The remaining members only forward
 * preloading, load-state checks, counts and typed lookups to the manager. They dereference
 * m_ConfigManager directly, so they throw if Awake could not find it.
 */
using GameFramework;
using GameFramework.Config;
using GameFramework.Resource;
using UnityEngine;
using Utility = GameFramework.Utility;

namespace UnityGameFramework.Runtime
{
    [DisallowMultipleComponent]
    public class ConfigDataComponent : GameFrameworkComponent
    {
        #region 变量

        /// <summary>
        /// 配置数量
        /// </summary>
        public int ConfigCount => m_ConfigManager.ConfigDataCount;
        
        /// <summary>
        /// 配置助手类型名称。
        /// </summary>
        [SerializeField]
        private string m_ConfigDataHelperTypeName = "UnityGameFramework.Runtime.DefaultConfigHelper";
        
        /// <summary>
        /// 配置管理器。
        /// </summary>
        private IConfigManager m_ConfigManager = null;
        
        /// <summary>
        /// 配置助手。
        /// </summary>
        [SerializeField]
        private ConfigDataHelperBase m_CustomConfigDataHelper = null;

        #endregion

        #region 函数
        
        protected override void Awake()
        {
            base.Awake();

            // Fetched in Awake so it is already set when Start runs.
            m_ConfigManager = GameFrameworkEntry.GetModule<IConfigManager>();
            if (m_ConfigManager == null)
            {
                Log.Fatal("Config manager is invalid.");
                // Returning here leaves m_ConfigManager null, so Start and every forwarding member
                // would throw.
                return;
            }
        }
        
        private void Start()
        {
            // Built either from the serialized type name or from the custom instance. A null
            // result stops setup, so the manager gets neither a helper nor a resource manager.
            ConfigDataHelperBase configDataHelper =
                Helper.CreateHelper(m_ConfigDataHelperTypeName, m_CustomConfigDataHelper);
            if (configDataHelper == null)
            {
                Log.Error("Can not create ad helper.");
                return;
            }

            configDataHelper.name = "Config Helper";
            Transform transform = configDataHelper.transform;
            // Parenting keeps the helper in this component's hierarchy, and the scale is reset to
            // one after reparenting.
            transform.SetParent(this.transform);
            transform.localScale = Vector3.one;
            m_ConfigManager.SetConfigDataHelper(configDataHelper);
            
            m_ConfigManager.SetResourceManager(GameFrameworkEntry.GetModule<IResourceManager>());
        }
        
        public void PreLoadAllConfig()
        {
            m_ConfigManager.PreLoadAllConfig();
        }
        
        public bool IsLoadDone()
        {
            return m_ConfigManager.IsLoadDone();
        }
        
        /// <summary>
        /// T must derive from ConfigData and is looked up by its type in the manager.
        /// </summary>
        public T GetConfigData<T>() where T : ConfigData
        {
            return m_ConfigManager.GetData<T>();
        }

        #endregion
    }
}
