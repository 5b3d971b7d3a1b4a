/*
 * Base class for saved data that tracks unsaved changes for auto-save. SetDataChange marks the
 * data dirty and schedules the next save one unscaled second ahead. SetDataChangedFalse clears the
 * mark and sets the time to float.MaxValue, so no save is due. The helper and these flags are left
 * out of JSON.
 */
using GameFramework.Libraries.Save;
using Newtonsoft.Json;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public abstract class SaveData : ISaveData
    {
        private ISaveHelper _helper;

        [JsonIgnore]
        protected ISaveHelper Helper => _helper;

        [JsonIgnore]
        public bool IsDataChanged { get; private set; }

        [JsonIgnore]
        public float NextAutoSaveTime { get; private set; }

        public void SetDataChangedFalse()
        {
            NextAutoSaveTime = float.MaxValue;
            IsDataChanged = false;
        }

        public void SetHelper(ISaveHelper helper)
        {
            _helper = helper;
        }


        protected void SetDataChange()
        {
            // For example, a change at unscaled time 12.4 schedules 13.4, and a further change at
            // 13.0 moves it to 14.0.
            NextAutoSaveTime = UnityEngine.Time.unscaledTime + 1f;
            IsDataChanged = true;
        }

        public virtual void SaveWhenClose() { }
        public virtual void ReOpenGame() { }
        public abstract void InitSaveData();
        public abstract void LoadDone();
    }
}
