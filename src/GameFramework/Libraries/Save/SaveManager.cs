/*
 * Keeps one save object per save-data type and tracks when they have all arrived. LoadSave asks
 * the save helper to load every concrete SaveData class, and the helper reports each result back
 * through AddSaveData until the pending count reaches zero. After loading, Update can write
 * changed data once its auto-save time passes, and SaveWhenClose writes everything. SetSaveHelper
 * must run before LoadSave, because every load, save and AddSaveData call goes through
 * m_SaveHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace GameFramework.Libraries.Save
{
    /// <summary>
    /// 存档管理器
    /// 通过存档助手加载程序集里所有的存档数据;开启自动保存时,改动的数据到时间后写入
    /// </summary>
    internal sealed class SaveManager : GameFrameworkModule, ISaveManager
    {
        /// <summary>
        /// Keyed by the type passed to AddSaveData, so each type holds at most one entry.
        /// </summary>
        private readonly Dictionary<Type, ISaveData> m_SaveDatas = new Dictionary<Type, ISaveData>();
        private ISaveHelper m_SaveHelper;
        /// <summary>
        /// False by default, so nothing is written in Update until SetAutoSave(true) is called.
        /// </summary>
        private bool m_IsAutoSave;

        /// <summary>
        /// 还没登记的存档数据数量
        /// </summary>
        private int m_LoadingCount;

        public int SaveDataCount => m_SaveDatas.Count;

        public bool IsLoading
        {
            get;
            private set;
        }

        public bool IsLoaded
        {
            get;
            private set;
        }

        /// <summary>
        /// 自动保存:有改动且到了数据的NextAutoSaveTime就写入
        /// </summary>
        internal override void Update(float elapseSeconds, float realElapseSeconds)
        {
            if (!m_IsAutoSave)
            {
                return;
            }

            // Iterates a copy, so an entry added to the dictionary during a save cannot break the
            // loop.
            foreach (ISaveData saveData in m_SaveDatas.Values.ToList())
            {
                // Unscaled time keeps pauses or a changed timeScale from delaying the save, e.g.
                // NextAutoSaveTime 30 and unscaledTime 31.2 saves now.
                if (saveData.IsDataChanged && Time.unscaledTime >= saveData.NextAutoSaveTime)
                {
                    m_SaveHelper.Save(saveData);
                    saveData.SetDataChangedFalse();
                }
            }
        }

        public void SetSaveHelper(ISaveHelper saveHelper)
        {
            m_SaveHelper = saveHelper;
        }

        public void SetAutoSave(bool isAutoSave)
        {
            m_IsAutoSave = isAutoSave;
        }

        /// <summary>
        /// 逐个交给助手加载程序集里所有非抽象的SaveData类型,每种都登记后IsLoaded为true
        /// </summary>
        public void LoadSave()
        {
            // Ordinal sorting by full name gives the same load order on every run, whatever order
            // GetTypes returns.
            List<Type> saveTypes = typeof(SaveData).Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && typeof(SaveData).IsAssignableFrom(t))
                .OrderBy(t => t.FullName, StringComparer.Ordinal)
                .ToList();

            IsLoading = true;
            // Set before any Load call, because the helper may call AddSaveData straight away,
            // e.g. with 3 types the third AddSaveData brings 3 down to 0.
            m_LoadingCount = saveTypes.Count;
            foreach (Type saveType in saveTypes)
            {
                m_SaveHelper.Load(this, saveType);
            }
        }

        /// <summary>
        /// 登记存档数据并把存档助手交给它
        /// </summary>
        public void AddSaveData(ISaveData saveData, Type type)
        {
            saveData.SetHelper(m_SaveHelper);
            // The indexer replaces an earlier entry for the same type instead of throwing.
            m_SaveDatas[type] = saveData;
            if (--m_LoadingCount == 0)
            {
                IsLoading = false;
                IsLoaded = true;
            }
        }

        public T GetData<T>() where T : class, ISaveData
        {
            // Looks up the exact type T, so a type that is not loaded yet gives null.
            return m_SaveDatas.TryGetValue(typeof(T), out ISaveData saveData) ? (T)saveData : null;
        }

        /// <summary>
        /// 每个数据先处理关闭逻辑,再全部写入
        /// </summary>
        public void SaveWhenClose()
        {
            foreach (ISaveData saveData in m_SaveDatas.Values.ToList())
            {
                // Runs the data's own closing changes first so the save below includes them, then
                // clears the flag so Update does not write the data again.
                saveData.SaveWhenClose();
                m_SaveHelper.Save(saveData);
                saveData.SetDataChangedFalse();
            }
        }

        public void ReOpenGame()
        {
            foreach (ISaveData saveData in m_SaveDatas.Values.ToList())
            {
                saveData.ReOpenGame();
            }
        }
    }
}
