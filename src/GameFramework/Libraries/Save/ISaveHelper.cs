using System;

namespace GameFramework.Libraries.Save
{
    /// <summary>
    /// 存档助手接口
    /// </summary>
    public interface ISaveHelper
    {
        /// <summary>
        /// 加载一种存档数据,加载好后调用saveManager.AddSaveData登记
        /// </summary>
        /// <param name="saveManager">存档管理器</param>
        /// <param name="type">存档数据类型</param>
        void Load(ISaveManager saveManager, Type type);

        /// <summary>
        /// 写入存档数据
        /// </summary>
        void Save(ISaveData saveData);
    }
}
