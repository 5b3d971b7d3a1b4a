/*
 * Unity component that connects the save manager module to a save helper and forwards app
 * lifecycle events to the manager. Awake fetches the manager. Start, which runs after Awake,
 * builds the helper from the configured type name or the custom instance, parents it under this
 * object, and passes it to the manager along with the auto-save flag. Data lookups and LoadSave go
 * straight to the manager.
 */
using GameFramework.Libraries.Save;
namespace UnityGameFramework.Runtime
{
    using UnityGameFramework.Runtime;
    using UnityEngine;
    using GameFramework.Libraries.Save;
    public class SaveComponent : GameFrameworkComponent
    {
        [SerializeField]
        private string m_SaveHelperTypeName = "UnityGameFramework.Runtime.DefaultSaveHelper";

        [SerializeField]
        private SaveHelperBase m_CustomSaveHelper = null;

        [SerializeField]
        private bool isAutoSave = true;


        private ISaveManager m_SaveManger;
        /// <summary>
        /// Set on pause, so ReOpenGame runs only on a resume that follows a pause this component
        /// saw.
        /// </summary>
        private bool _isBacked;


        public int SaveDataCount => m_SaveManger.SaveDataCount;
        public bool IsLoading => m_SaveManger.IsLoading;
        public bool IsLoaded => m_SaveManger.IsLoaded;

        protected override void Awake()
        {
            base.Awake();

            m_SaveManger = GameFramework.GameFrameworkEntry.GetModule<ISaveManager>();
            if (m_SaveManger == null)
            {
                Log.Fatal("Save manager is invalid.");
                return;
            }

        }




        private void Start()
        {
            SaveHelperBase saveHelper = Helper.CreateHelper<SaveHelperBase>(m_SaveHelperTypeName, m_CustomSaveHelper);
            if (saveHelper == null)
            {
                Log.Error("Can not create ad helper.");
                return;
            }

            saveHelper.name = "Save Helper";
            Transform transform = saveHelper.transform;
            transform.SetParent(this.transform);
            transform.localScale = Vector3.one;

            m_SaveManger.SetSaveHelper(saveHelper);

            m_SaveManger.SetAutoSave(isAutoSave);


        }

        public T GetSaveData<T>() where T : SaveData
        {
            return m_SaveManger.GetData<T>();
        }

        public void LoadSave()
        {
            m_SaveManger.LoadSave();
        }


        /// <summary>
        /// Quitting saves only inside the editor; elsewhere, saving on the way out happens in the
        /// pause handler.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (Application.isEditor)
            {
                m_SaveManger.SaveWhenClose();
                Log.Debug("OnApplicationQuit:保存数据");
            }
        }


        /// <summary>
        /// Pausing saves and marks the app as backgrounded; the matching resume clears the mark and
        /// lets the manager react.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                _isBacked = true;
                m_SaveManger.SaveWhenClose();
                Log.Debug("ApplicationPause:保存数据");
            }
            else if (_isBacked)
            {
                _isBacked = false;
                m_SaveManger.ReOpenGame();
            }
        }





    }
}
