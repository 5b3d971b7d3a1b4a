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
        private readonly Dictionary<Type, ISaveData> m_SaveDatas;
        private readonly List<Type> m_LoadingTypes;
        private ISaveHelper m_SaveHelper;
        private bool m_IsAutoSave;

        public SaveManager()
        {
            m_SaveDatas = new Dictionary<Type, ISaveData>();
            m_LoadingTypes = new List<Type>();
            m_SaveHelper = null;
            m_IsAutoSave = false;
            IsLoading = false;
            IsLoaded = false;
        }

        public int SaveDataCount
        {
            get
            {
                return m_SaveDatas.Count;
            }
        }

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
            if (!m_IsAutoSave || m_SaveHelper == null || m_SaveDatas.Count == 0)
            {
                return;
            }

            float now = Time.unscaledTime;
            foreach (ISaveData saveData in m_SaveDatas.Values.ToList())
            {
                if (saveData.IsDataChanged && now >= saveData.NextAutoSaveTime)
                {
                    m_SaveHelper.Save(saveData);
                    saveData.SetDataChangedFalse();
                }
            }
        }

        internal override void Shutdown()
        {
            m_SaveDatas.Clear();
            m_LoadingTypes.Clear();
            IsLoading = false;
            IsLoaded = false;
        }

        public void SetSaveHelper(ISaveHelper saveHelper)
        {
            if (saveHelper == null)
            {
                throw new GameFrameworkException("Save helper is invalid.");
            }

            m_SaveHelper = saveHelper;
        }

        public void SetAutoSave(bool isAutoSave)
        {
            m_IsAutoSave = isAutoSave;
        }

        /// <summary>
        /// 找出程序集里所有非抽象的SaveData类型,逐个交给助手加载
        /// 每种数据都通过AddSaveData登记后IsLoaded为true
        /// </summary>
        public void LoadSave()
        {
            if (m_SaveHelper == null)
            {
                throw new GameFrameworkException("You must set save helper first.");
            }

            if (IsLoading)
            {
                Log.Warning("存档正在加载");
                return;
            }

            List<Type> saveTypes = typeof(SaveData).Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && typeof(SaveData).IsAssignableFrom(t))
                .OrderBy(t => t.FullName, StringComparer.Ordinal)
                .ToList();

            IsLoaded = false;
            IsLoading = true;
            m_LoadingTypes.Clear();
            m_LoadingTypes.AddRange(saveTypes);
            foreach (Type saveType in saveTypes)
            {
                m_SaveHelper.Load(this, saveType);
            }

            CheckLoaded();
        }

        /// <summary>
        /// 登记存档数据并把存档助手交给它,同一类型再次登记时替换
        /// </summary>
        public void AddSaveData(ISaveData saveData, Type type)
        {
            if (saveData == null)
            {
                throw new GameFrameworkException("Save data is invalid.");
            }

            if (type == null)
            {
                throw new GameFrameworkException("Save data type is invalid.");
            }

            if (m_SaveDatas.ContainsKey(type))
            {
                Log.Warning(string.Format("存档数据 {0} 已经存在,替换", type.Name));
            }

            saveData.SetHelper(m_SaveHelper);
            m_SaveDatas[type] = saveData;
            m_LoadingTypes.Remove(type);
            CheckLoaded();
        }

        public T GetData<T>() where T : class, ISaveData
        {
            ISaveData saveData;
            if (m_SaveDatas.TryGetValue(typeof(T), out saveData))
            {
                return (T)saveData;
            }

            return null;
        }

        /// <summary>
        /// 每个数据先处理关闭逻辑,再全部写入
        /// </summary>
        public void SaveWhenClose()
        {
            if (m_SaveHelper == null)
            {
                Log.Error("Save helper is invalid.");
                return;
            }

            foreach (ISaveData saveData in m_SaveDatas.Values.ToList())
            {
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

        private void CheckLoaded()
        {
            if (IsLoading && m_LoadingTypes.Count == 0)
            {
                IsLoading = false;
                IsLoaded = true;
            }
        }
    }
}
