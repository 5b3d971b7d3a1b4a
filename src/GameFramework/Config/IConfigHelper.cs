using System;

namespace GameFramework.Config
{
    /// <summary>
    /// 配置助手接口
    /// </summary>
    public interface IConfigHelper
    {
        /// <summary>
        /// 获取配置表的资源名
        /// </summary>
        /// <param name="dataType">配置表类型</param>
        string GetConfigPath(Type dataType);

        /// <summary>
        /// 用加载到的资源创建配置表,并通过AddData登记到配置管理器
        /// </summary>
        /// <param name="configManager">配置管理器</param>
        /// <param name="asset">加载到的资源</param>
        /// <param name="configType">配置表类型</param>
        void CreateConfigData(IConfigManager configManager, object asset, Type configType);
    }
}
