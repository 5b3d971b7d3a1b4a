/*
 * Keeps the live main-line task objects in step with the saved task list and the task config. The
 * constructor runs RefreshTasks, then polls every 0.1 s and fires a TaskUpdateEventArgs once a
 * pending delay has run out. UpdateValue advances every task of a type and, when any value moved,
 * arms a 0.5 s delay, so a burst of updates yields a single event. GetAward marks a task
 * completed, drops it from the save data and from memory, and refreshes so that the next task of
 * that type can be added.
 */
using System;
using System.Collections.Generic;
using Core.Base;
using Core.Task;
using Event;
using GameFramework;
using GameMain.Data;
using GameMain.Save;
using Task.Kinds;
using Task.Kinds.MainTask;
using UniRx;
using UnityGameFramework.Runtime;

namespace Task.Services
{
    /// <summary>
    /// 主线任务服务类
    /// </summary>
    public class MainTaskService : ITaskService
    {
        /// <summary>
        /// 正在进行的主线任务的实体类列表
        /// </summary>
        private readonly List<BaseMainTask> _tasks;

        //延迟发送事件
        private float _delayTimer;
        private bool _isReadyDelay;

        public MainTaskService()
        {
            _tasks = new List<BaseMainTask>();
            RefreshTasks();

            Observable.Interval(TimeSpan.FromSeconds(0.1f)).Subscribe(l =>
            {
                // The timer drops by 0.1 each tick, so the event fires about half a second after
                // the last change, and every new change resets the timer to 0.5.
                if (_isReadyDelay && _delayTimer <= 0)
                {
                    Log.Debug("延迟发送事件");
                    MyGameEntry.Event.Fire(this, Event.TaskUpdateEventArgs.Create());
                    _isReadyDelay = false;
                    _delayTimer = 0;
                }
                else if (_isReadyDelay)
                {
                    _delayTimer -= 0.1f;
                }
            });
        }

        /// <summary>
        /// 获取服务名
        /// </summary>
        public string GetName()
        {
            return "MAIN_TASK";
        }

        /// <summary>
        /// 获取任务实体
        /// </summary>
        /// <param name="id">任务表ID</param>
        /// <returns></returns>
        public BaseTask GetEntry(int id)
        {
            int i = _tasks.FindIndex(e => e.ID == id);
            if (i != -1)
                return _tasks[i];
            Log.Error("当前任务里没有此ID：" + id);
            return null;
        }

        /// <summary>
        /// 显示是否有已完成的主线任务，返回任务在列表中的索引，没有则返回-1
        /// </summary>
        /// <returns></returns>
        public int IsHaveComplete()
        {
            // Returns the index of the first complete task in _tasks, not its ID.
            return _tasks.FindIndex(e => e.IsComplete());
        }

        /// <summary>
        /// 更新某种类型的任务值
        /// </summary>
        /// <param name="type">任务类型</param>
        /// <param name="add">增加的值</param>
        public void UpdateValue(MyEnum.EnumTask type, int add)
        {
            List<BaseMainTask> taskList = _tasks.FindAll(e => e.Type == type);
            bool isChange = false;
            foreach (var task in taskList)
            {
                bool b = task.UpdateValue(add);
                // Once any task reports a change the flag stays true, and every matching task is
                // still updated.
                if (!isChange)
                    isChange = b;
            }

            if (isChange)
            {
                _isReadyDelay = true;
                _delayTimer = 0.5f;
            }
        }

        /// <summary>
        /// 领取奖励
        /// </summary>
        /// <param name="task">当前任务</param>
        public void GetAward(BaseTask task)
        {
            // The cast throws if the task is not a BaseMainTask.
            BaseMainTask bTask = (BaseMainTask)task;

            TaskSaveData saveData = MyGameEntry.Save.GetSaveData<TaskSaveData>();
            //将当前任务ID添加完成列表里
            saveData.MainTaskCompletedIds.Add(task.ID);
            //将当前任务从正在进行的任务列表里删除
            saveData.MainTaskList.Remove(
                saveData.MainTaskList.Find(e => e.Id == task.ID)
            );

            //将当前任务释放
            ReferencePool.Release(bTask);
            // The released instance must leave _tasks as well, or the list would keep a pooled
            // object that may be handed out again.
            _tasks.Remove(bTask);

            //此时判断当前的类型的任务是否完成，如果完成则继续添加
            RefreshTasks();
        }

        /// <summary>
        /// 刷新任务，根据任务表内容添加共有的任务，并根据任务是否完成添加后置任务
        /// </summary>
        private void RefreshTasks()
        {
            TaskSaveData saveData = MyGameEntry.Save.GetSaveData<TaskSaveData>();
            TaskConfigData config = MyGameEntry.ConfigData.GetConfigData<TaskConfigData>();
            //当进行的任务类型列表没有此任务且任务列表里没有此类型的任务
            foreach (var keyValuePair in config.MainTaskDict)
            {
                MainTaskConfig taskConfig = keyValuePair.Value;
                // A config task is added only if it is not completed and no saved open task has
                // the same config type. Saved IDs missing from the config are ignored in that type
                // check.
                if (!saveData.MainTaskCompletedIds.Contains(taskConfig.id) &&
                    saveData.MainTaskList.FindIndex(e => config.MainTaskDict.ContainsKey(e.Id) && config.MainTaskDict[e.Id].type == taskConfig.type) == -1)
                {
                    saveData.AddTask(taskConfig.id);
                }
            }

            //对正在进行的任务遍历，任务列表中没有则获取
            foreach (var taskData in saveData.MainTaskList)
            {
                // Only save entries without a live task object are built, so repeated refreshes do
                // not duplicate tasks.
                if (_tasks.FindIndex(e => e.ID == taskData.Id) == -1)
                {
                    if (config.MainTaskDict.ContainsKey(taskData.Id))
                    {
                        var mainTask = TaskFactory.CreateMainTask(this, config.MainTaskDict[taskData.Id]);
                        _tasks.Add(mainTask);
                        // InitValue runs after the add, binding the save entry and clamping its
                        // value to the target.
                        mainTask.InitValue(taskData);
                    }
                    else
                    {
                        Log.Error(string.Format("任务{0}找不见",taskData.Id));
                    }
                }
            }
        }
    }
}
