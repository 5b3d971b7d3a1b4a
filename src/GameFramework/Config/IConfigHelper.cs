/*
 * Gives the asset path for each config table type. It turns a loaded asset into a ConfigData and
 * registers it with the manager through AddData.
 */
using System;

namespace GameFramework.Config
{
    /// <summary>
    /// 配置助手接口
    /// </summary>
    public interface IConfigHelper
    {
        /// <summary>
        /// The result is passed directly to the resource manager as the asset name.
        /// </summary>
        string GetConfigPath(Type dataType);

        /// <summary>
        /// 用加载到的资源创建配置表,并通过AddData登记到配置管理器
        /// </summary>
        void CreateConfigData(IConfigManager configManager, object asset, Type configType);
    }
}
