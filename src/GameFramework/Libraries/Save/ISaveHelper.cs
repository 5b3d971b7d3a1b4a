/*
 * Loads and writes save data for the save manager. A loaded object comes back through AddSaveData.
 */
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
        void Load(ISaveManager saveManager, Type type);

        /// <summary>
        /// Writes one save data object.
        /// </summary>
        void Save(ISaveData saveData);
    }
}
