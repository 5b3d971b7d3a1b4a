/*
 * Loads save data through the save helper and looks it up by type. LoadSave needs a helper set
 * first. Each loaded object comes back through AddSaveData, and IsLoading and IsLoaded report
 * progress.
 */
using System;

namespace GameFramework.Libraries.Save
{
    /// <summary>
    /// 存档管理器接口
    /// </summary>
    public interface ISaveManager
    {
        int SaveDataCount
        {
            get;
        }

        bool IsLoading
        {
            get;
        }

        bool IsLoaded
        {
            get;
        }

        void SetSaveHelper(ISaveHelper saveHelper);

        void SetAutoSave(bool isAutoSave);

        void LoadSave();

        /// <summary>
        /// Called by the helper with the type that was asked for in Load, which is the key GetData
        /// looks up.
        /// </summary>
        void AddSaveData(ISaveData saveData, Type type);

        /// <summary>
        /// Looks a save data object up by its type.
        /// </summary>
        T GetData<T>() where T : class, ISaveData;

        /// <summary>
        /// 关闭(切到后台)时保存所有数据
        /// </summary>
        void SaveWhenClose();

        /// <summary>
        /// 从后台回到游戏
        /// </summary>
        void ReOpenGame();
    }
}
