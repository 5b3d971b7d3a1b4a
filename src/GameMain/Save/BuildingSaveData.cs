/*
 * Saves which content IDs are unlocked and how much money has gone into each ID. From those, it
 * rebuilds the map experience and the current worker list on each load. LoadDone reads the config
 * and auto-unlocks entries whose conditions are met. It then recomputes _mapExp and
 * _unLockWorkerId from scratch, since neither field has JsonProperty. Unlock adds one ID and then
 * recursively unlocks every entry whose condition-1 prerequisite is that ID.
 */
using System;
using System.Collections.Generic;
using Core.Base;
using GameMain.Config;
using Newtonsoft.Json;
using UnityGameFramework.Runtime;

namespace GameMain.Save
{
    public class BuildingSaveData : SaveData
    {
        /// <summary>
        /// 解锁过的ID
        /// </summary>
        [JsonProperty] private List<int> _unLockContentId;

        /// <summary>
        /// 已花费的ID
        /// </summary>
        [JsonProperty] private Dictionary<int, int> _hasCostMoneyById;

        /// <summary>
        /// 已解锁的雇员ID
        /// </summary>
        private List<int> _unLockWorkerId;

        /// <summary>
        /// 解锁配置
        /// </summary>
        private ContentConfigData _unlockConfig;

        /// <summary>
        /// 酒店等级配置
        /// </summary>
        private HotelLevelConfigData _hotelLevelConfig;

        /// <summary>
        /// 地图等级 经验
        /// </summary>
        private int _mapExp;

        /// <summary>
        /// The highest-level worker IDs, rebuilt by FlushWorkIds and never serialized.
        /// </summary>
        [JsonIgnore]
        public List<int> UnLockWorkerId => _unLockWorkerId;

        public override void InitSaveData()
        {
            _unLockContentId = new List<int>();
            _hasCostMoneyById = new Dictionary<int, int>();
        }


        public override void LoadDone()
        {
            _unlockConfig = MyGameEntry.ConfigData.GetConfigData<ContentConfigData>();
            _hotelLevelConfig = MyGameEntry.ConfigData.GetConfigData<HotelLevelConfigData>();
            // Older saves without spend data still get a dictionary.
            if (_hasCostMoneyById == null)
            {
                _hasCostMoneyById = new Dictionary<int, int>();
            }

            // Condition 0 unlocks unconditionally. Condition 1 needs its prerequisite already in
            // the list, including entries added earlier in this same pass. Condition 3 entries are
            // checked against the map level.
            foreach (var pair in _unlockConfig.ContentConfigDict)
            {
                if (_unLockContentId.Contains(pair.Key))
                {
                    continue;
                }

                if (pair.Value.condition == 0)
                {
                    _unLockContentId.Add(pair.Key);
                }
                else if (pair.Value.condition == 1)
                {
                    if (_unLockContentId.Contains(pair.Value.conditionValue))
                    {
                        _unLockContentId.Add(pair.Key);
                    }
                }
                else if (pair.Value.condition == 3)
                {
                    float ratio = 0;
                    int level = GetMapLevel(out ratio);
                    if (level >= pair.Value.condition)
                    {
                        _unLockContentId.Add(pair.Key);
                    }
                }
            }

            // Experience and workers are totalled again from the unlocked list, so they always
            // match the config.
            _mapExp = 0;
            _unLockWorkerId = new List<int>();
            for (var i = 0; i < _unLockContentId.Count; i++)
            {
                var id = _unLockContentId[i];
                if (_unlockConfig.ContentConfigDict.TryGetValue(id, out ContentConfig value))
                {
                    _mapExp += value.exp;
                    FlushWorkIds(id);
                }
                else
                {
                    // IDs that are no longer in the config are dropped. The i-- revisits the index
                    // that the next element has shifted into.
                    _unLockContentId.Remove(id);
                    i--;
                }
            }
        }

        /// <summary>
        /// For worker content, removes the lower-level worker IDs and adds this one. If lowIds is
        /// {101, 102} and 102 is listed, 102 is removed and contentId is added.
        /// </summary>
        private void FlushWorkIds(int contentId)
        {
            if (_unlockConfig.ContentConfigDict[contentId].type == (int)MyEnum.EnumContentType.Worker)
            {
                List<int> lowIds = _unlockConfig.GetLowLevelWorkerIds(contentId);
                for (int i = 0; i < lowIds.Count; i++)
                {
                    if (_unLockWorkerId.Contains(lowIds[i]))
                    {
                        _unLockWorkerId.Remove(lowIds[i]);
                    }
                }

                _unLockWorkerId.Add(contentId);
            }
        }

        /// <summary>
        /// 获取酒店等级（1级开始)
        /// </summary>
        /// <returns></returns>
        public int GetMapLevel(out float ratio)
        {
            // Level starts at 1 and is derived by the config from total experience. ratio is
            // filled by the same call.
            return _hotelLevelConfig.GetMapLevel(_mapExp, out ratio);
        }

        /// <summary>
        /// 是否解锁
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsUnlock(int id)
        {
            if (_unLockContentId.Contains(id))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 解锁
        /// </summary>
        /// <param name="contentID"></param>
        public void Unlock(int contentID)
        {
            // IDs that are already unlocked are ignored, which also stops the cascade from
            // repeating.
            if (!_unLockContentId.Contains(contentID))
            {
                _unLockContentId.Add(contentID);
                _mapExp += _unlockConfig.ContentConfigDict[contentID].exp;
                FlushWorkIds(contentID);
                //解锁和他相关的后续内容
                foreach (var pair in _unlockConfig.ContentConfigDict)
                {
                    if (_unLockContentId.Contains(pair.Key))
                    {
                        continue;
                    }

                    if (pair.Value.condition == 1 && pair.Value.conditionValue == contentID)
                    {
                        Unlock(pair.Key);
                        MyGameEntry.Event.Fire(this, Event.BuildAreaUpdateEventArgs.Create(pair.Key));
                    }
                }

                SetDataChange();
            }
        }

        /// <summary>
        /// 取出已花费金额
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int GetHasCost(int id)
        {
            // IDs with no recorded spend report 0.
            if (_hasCostMoneyById.ContainsKey(id))
            {
                return _hasCostMoneyById[id];
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 设置已花费金额
        /// </summary>
        /// <param name="id"></param>
        /// <param name="tempHasCost"></param>
        public void SetHasCost(int id, int tempHasCost)
        {
            // Inserts the ID, or overwrites the amount already stored for it.
            if (!_hasCostMoneyById.ContainsKey(id))
            {
                _hasCostMoneyById.Add(id, tempHasCost);
            }
            else
            {
                _hasCostMoneyById[id] = tempHasCost;
            }

            SetDataChange();
        }

        /// <summary>
        /// 清空已花费金额
        /// </summary>
        /// <param name="id"></param>
        public void RemoveHasCost(int id)
        {
            if (_hasCostMoneyById.ContainsKey(id))
            {
                _hasCostMoneyById.Remove(id);
            }

            // The save is marked dirty even when the ID was not present.
            SetDataChange();
        }
    }
}
