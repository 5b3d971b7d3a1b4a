/*
 * Loading and lookup of config tables. PreLoadAllConfig needs both the helper and the resource
 * manager set first, and IsLoadDone reports when every table has answered.
 */
using System;
using GameFramework.Resource;

namespace GameFramework.Config
{
    /// <summary>
    /// 配置管理器接口
    /// </summary>
    public interface IConfigManager
    {
        int ConfigDataCount
        {
            get;
        }

        void SetConfigDataHelper(IConfigHelper configHelper);

        void SetResourceManager(IResourceManager resourceManager);

        void PreLoadAllConfig();

        bool IsLoadDone();

        /// <summary>
        /// Looks a table up by its own type.
        /// </summary>
        T GetData<T>() where T : ConfigData;

        void AddData(ConfigData configData, Type configType);
    }
}
