/*
 * Persists general player settings and counters as JSON through the private fields, while game
 * code reads and writes them through the JsonIgnore properties. Each setter marks the save as
 * changed only when the new value differs from the stored one. InitSaveData sets the defaults
 * through those setters.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityGameFramework.Runtime;

namespace GameMain.Save
{
    public class BasicParaSaveData : SaveData
    {
        /// <summary>
        /// JsonProperty lets Newtonsoft.Json write and read these private fields, and the
        /// properties carry JsonIgnore so each value is stored once.
        /// </summary>
        [JsonProperty] private List<int> _completeGuideIds;
        [JsonProperty] private int _doubleEarnAdCount;
        [JsonProperty] private int _guideStepId;
        [JsonProperty] private bool _musicSwitch;
        [JsonProperty] private int _recruitAdWatchCount;
        [JsonProperty] private bool _soundSwitch;
        [JsonProperty] private int _today;
        [JsonProperty] private int _totalAdCount;

        [JsonIgnore]
        public int GuideStepId
        {
            get => _guideStepId;
            set
            {
                // Equal values return early, so writing the same step again does not mark the save
                // as changed.
                if (_guideStepId == value)
                {
                    return;
                }

                SetDataChange();
                _guideStepId = value;
            }
        }

        [JsonIgnore]
        public List<int> CompleteGuideIds
        {
            get => _completeGuideIds;
            set
            {
                // Compares list references, so adding to the existing list in place does not call
                // SetDataChange; only assigning a different list does.
                if (_completeGuideIds == value)
                {
                    return;
                }

                SetDataChange();
                _completeGuideIds = value;
            }
        }

        [JsonIgnore]
        public int DoubleEarnAdCount
        {
            get => _doubleEarnAdCount;
            set
            {
                if (_doubleEarnAdCount == value)
                {
                    return;
                }

                SetDataChange();
                _doubleEarnAdCount = value;
            }
        }

        [JsonIgnore]
        public int RecruitAdWatchCount
        {
            get => _recruitAdWatchCount;
            set
            {
                if (_recruitAdWatchCount == value)
                {
                    return;
                }

                SetDataChange();
                _recruitAdWatchCount = value;
            }
        }

        [JsonIgnore]
        public int Today
        {
            get => _today;
            set
            {
                if (_today == value)
                {
                    return;
                }

                SetDataChange();
                _today = value;
            }
        }

        /// <summary>
        /// 音效
        /// </summary>
        [JsonIgnore]
        public bool SoundSwitch
        {
            get => _soundSwitch;
            set
            {
                if (_soundSwitch == value)
                {
                    return;
                }

                SetDataChange();
                _soundSwitch = value;
            }
        }

        /// <summary>
        /// 音乐
        /// </summary>
        [JsonIgnore]
        public bool MusicSwitch
        {
            get => _musicSwitch;
            set
            {
                if (_musicSwitch == value)
                {
                    return;
                }

                SetDataChange();
                _musicSwitch = value;
            }
        }

        [JsonIgnore]
        public int TotalAdCount
        {
            get => _totalAdCount;
            set
            {
                if (_totalAdCount == value)
                {
                    return;
                }

                SetDataChange();
                _totalAdCount = value;
            }
        }

        public override void InitSaveData()
        {
            // Defaults go through the setters, so only those that differ from the current field
            // mark the save as changed. On a fresh object, GuideStepId goes from 0 to 1 and marks
            // it, while DoubleEarnAdCount stays 0 and does not.
            GuideStepId = 1;
            DoubleEarnAdCount = 0;
            CompleteGuideIds = new List<int>();
            RecruitAdWatchCount = 0;
            Today = -1;
            SoundSwitch = true;
            MusicSwitch = true;
            TotalAdCount = 0;
        }

        /// <summary>
        /// Nothing needs rebuilding after a load, since every value lives directly in a serialized
        /// field.
        /// </summary>
        public override void LoadDone()
        {
        }
    }
}
