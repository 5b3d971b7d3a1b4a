/*
 * Persists time markers: the offline stamp, the ticks of the next day boundary, the last login day
 * and a count of login days. After load, a UniRx interval checks once a second whether the
 * boundary has passed. When it has, the boundary moves to the next midnight and LoginGame counts
 * the new day. LoginGame adds one to LoginCount at most once per calendar day.
 */
using System;
using Core.Base;
using GameFramework.Libraries.Save;
using GameMain.GameUtility;
using GameMain.Managers;
using MyEnum;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace GameMain.Save
{
    public class TimerSaveData : UnityGameFramework.Runtime.SaveData
    {
        [JsonProperty] private int _incomeCurrencyTimer;

        [JsonProperty] private int _incomeEquipTimer;

        [JsonIgnore]
        public string OfflineTime
        {
            get => _offlineTime;
            set
            {
                // Assigning an unchanged value does not mark the save dirty. The same pattern is
                // used by the other setters.
                if (_offlineTime == value)
                {
                    return;
                }

                SetDataChange();
                _offlineTime = value;
            }
        }

        [JsonProperty] private long _lastLoginTime;

        [JsonIgnore]
        public long NewDayTime
        {
            get => _newDayTime;
            set
            {
                if (_newDayTime == value)
                {
                    return;
                }

                SetDataChange();
                _newDayTime = value;
            }
        }

        [JsonIgnore]
        public long LastLoginTime
        {
            get => _lastLoginTime;
            set
            {
                if (_lastLoginTime == value)
                {
                    return;
                }

                SetDataChange();
                _lastLoginTime = value;
            }
        }
        
        [JsonIgnore]
        public int LoginCount
        {
            get => _loginCount;
            set
            {
                if (_loginCount == value)
                {
                    return;
                }

                SetDataChange();
                _loginCount = value;
            }
        }

        [JsonProperty]
        private int _loginCount;
        [JsonProperty]
        private long _newDayTime;

        [JsonProperty]
        private string _offlineTime;

        public override void InitSaveData()
        {
            OfflineTime = "";
            DateTime date = DateTime.Today;
            date = date.AddDays(1d);
            // The next local midnight, kept as raw ticks for CheckNewDay to compare against.
            NewDayTime = date.Ticks;
        }

        public override void LoadDone()
        {
            // The offline duration is only logged here.
            int offlineSecond = Global.GetOfflineTimeToInt(Global.TimeType.Second, false);
            Log.Debug("离线时间：" + offlineSecond);
            //每秒检查一次新的一天
            Observable.Interval(TimeSpan.FromSeconds(1)).Subscribe(_ => { CheckNewDay(); });
        }

        /// <summary>
        /// 重置离线计时器
        /// </summary>
        public void ResetOfflineTime()
        {
            // ToBinary keeps the DateTime kind, and the result is stored as a string. Helper.Save
            // writes it straight away.
            OfflineTime = DateTime.Now.ToBinary().ToString();
            Helper.Save(this);
        }

        public override void SaveWhenClose()
        {
            // Stamps the close time. Unlike ResetOfflineTime, it does not call Helper.Save itself.
            OfflineTime = DateTime.Now.ToBinary().ToString();
        }

        public override void ReOpenGame()
        {
            // The offline duration is computed and its result discarded.
            Global.GetOfflineTimeToInt(Global.TimeType.Second, false);
        }

        #region 检查新的一天

        /// <summary>
        /// 每秒检查是否是新的一天
        /// </summary>
        void CheckNewDay()
        {
            // Stays false until the clock reaches the stored midnight.
            if (DateTime.Now.Ticks >= NewDayTime)
            {
                SetNewDayData();
            }
        }

        public void LoginGame()
        {
            DateTime date = DateTime.Today;
            // An unset value of 0 decodes to year 1, so the first login always counts.
            DateTime lastTime = DateTime.FromBinary(LastLoginTime);
            // Compares the calendar day by year and day of year, so several logins on one day
            // count once.
            if (lastTime.Year != date.Year || lastTime.DayOfYear != date.DayOfYear)
            {
                // Stores today's midnight in ToBinary form, unlike NewDayTime, which holds raw
                // ticks.
                LastLoginTime = date.ToBinary();
                LoginCount += 1;
            }
        }

        /// <summary>
        /// 刷新新的一天
        /// </summary>
        void SetNewDayData()
        {
            DateTime date = DateTime.Today;
            date = date.AddDays(1d);
            // Moves the boundary to the following midnight, so the check passes once per day.
            NewDayTime = date.Ticks;
            LoginGame();
        }

        #endregion
    }
}
