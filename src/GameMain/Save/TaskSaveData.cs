/*
 * Persists the main task list with each task's progress, plus the IDs of completed tasks.
 * Assigning a different list, calling SetTaskValue or calling AddTask marks the save dirty.
 * Editing a list in place does not.
 */
using System;
using System.Collections.Generic;
using GameMain.GameUtility;
using GameMain.Managers;
using MyEnum;
using Newtonsoft.Json;
using Object = UnityEngine.Object;
using UnityGameFramework.Runtime;

namespace GameMain.Save
{
    public class TaskSaveData : SaveData
    {
        [JsonProperty] private List<int> _mainTaskCompletedIds;
        [JsonProperty] private List<TaskData> _mainTaskList;

        [JsonIgnore]
        public List<TaskData> MainTaskList
        {
            get => _mainTaskList;
            set
            {
                // Reference equality: changing the same list object in place and assigning it back
                // does not mark the save dirty.
                if (_mainTaskList == value)
                {
                    return;
                }

                SetDataChange();
                _mainTaskList = value;
            }
        }

        [JsonIgnore]
        public List<int> MainTaskCompletedIds
        {
            get => _mainTaskCompletedIds;
            set
            {
                if (_mainTaskCompletedIds == value)
                {
                    return;
                }

                SetDataChange();
                _mainTaskCompletedIds = value;
            }
        }

        public override void InitSaveData()
        {
            _mainTaskList = new List<TaskData>();
            _mainTaskCompletedIds = new List<int>();
        }

        public override void LoadDone()
        {
            CheckDate();
        }

        void CheckDate()
        {
        }

        public void SetTaskValue(TaskData saveData, int value)
        {
            // TaskData has no way to flag the save itself, so its value changes go through here.
            SetDataChange();
            saveData.SetValue(value);
        }


        /// <summary>
        /// 增加任务进度
        /// </summary>
        /// <param name="id"></param>
        /// <param name="value"></param>
        public void AddTask(int id, int value = 0)
        {
            // IDs are not checked, so adding an existing ID creates a second entry.
            TaskData taskData = new TaskData();
            taskData.SetId(id);
            taskData.SetValue(value);
            SetDataChange();
            _mainTaskList.Add(taskData);
        }

        public class TaskData
        {
            /// <summary>
            /// Private setters with JsonProperty let Newtonsoft fill these on load.
            /// </summary>
            [JsonProperty]
            public int Id { get; private set; }


            [JsonProperty]
            public int Value { get; private set; }

            public void SetId(int id)
            {
                Id = id;
            }

            public void SetValue(int value)
            {
                Value = value;
            }
        }
    }
}
