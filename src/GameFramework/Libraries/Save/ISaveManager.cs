using System;

namespace GameFramework.Libraries.Save
{
    /// <summary>
    /// 存档管理器接口
    /// </summary>
    public interface ISaveManager
    {
        /// <summary>
        /// 已登记的存档数据数量
        /// </summary>
        int SaveDataCount
        {
            get;
        }

        /// <summary>
        /// 是否正在加载存档
        /// </summary>
        bool IsLoading
        {
            get;
        }

        /// <summary>
        /// 存档是否全部加载完成
        /// </summary>
        bool IsLoaded
        {
            get;
        }

        /// <summary>
        /// 设置存档助手
        /// </summary>
        void SetSaveHelper(ISaveHelper saveHelper);

        /// <summary>
        /// 设置是否自动保存
        /// </summary>
        void SetAutoSave(bool isAutoSave);

        /// <summary>
        /// 加载所有存档数据
        /// </summary>
        void LoadSave();

        /// <summary>
        /// 登记存档数据
        /// </summary>
        /// <param name="saveData">存档数据</param>
        /// <param name="type">登记的类型</param>
        void AddSaveData(ISaveData saveData, Type type);

        /// <summary>
        /// 获取存档数据(按登记的类型)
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
