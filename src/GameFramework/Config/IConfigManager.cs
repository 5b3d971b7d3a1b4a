using System;
using GameFramework.Resource;

namespace GameFramework.Config
{
    /// <summary>
    /// 配置管理器接口
    /// </summary>
    public interface IConfigManager
    {
        /// <summary>
        /// 已登记的配置表数量
        /// </summary>
        int ConfigDataCount
        {
            get;
        }

        /// <summary>
        /// 设置配置助手
        /// </summary>
        void SetConfigDataHelper(IConfigHelper configHelper);

        /// <summary>
        /// 设置资源管理器
        /// </summary>
        void SetResourceManager(IResourceManager resourceManager);

        /// <summary>
        /// 加载所有配置表
        /// </summary>
        void PreLoadAllConfig();

        /// <summary>
        /// 所有配置表是否都加载回来了
        /// </summary>
        bool IsLoadDone();

        /// <summary>
        /// 获取配置表(按登记的类型)
        /// </summary>
        T GetData<T>() where T : ConfigData;

        /// <summary>
        /// 登记配置表
        /// </summary>
        /// <param name="configData">配置表</param>
        /// <param name="configType">登记的类型</param>
        void AddData(ConfigData configData, Type configType);
    }
}
