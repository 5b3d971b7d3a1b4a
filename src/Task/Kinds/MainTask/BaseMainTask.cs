/*
 * Represents one main-line task built from a MainTaskConfig row. Create takes an instance from
 * ReferencePool, and Init copies the ID, description, type, target, unlock limit and award along
 * with the owning service. InitValue binds the task's save record and normalises its value, and
 * UpdateValue clamps the stored value to the range 0 to TargetValue and writes it through
 * TaskSaveData. GetAward passes the task back to MainTaskService, which releases it.
 */
using System;
using Core.Base;
using Core.Task;
using GameFramework;
using GameMain.Data;
using GameMain.Save;
using Task.Services;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace Task.Kinds.MainTask
{
    /// <summary>
    /// 主线任务的基类，所有任务必须继承此类
    /// </summary>
    public class BaseMainTask : BaseTask
    {
        //所属的任务服务
        protected MainTaskService Service;

        /// <summary>
        /// 任务类型的实体类
        /// </summary>
        public static BaseMainTask Create(MainTaskService service, MainTaskConfig config)
        {
            var t = ReferencePool.Acquire<BaseMainTask>();
            t.Init(service, config);
            return t;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        protected virtual void Init(MainTaskService service, MainTaskConfig config)
        {
            Service = service;
            ID = config.id;
            Des = config.des;
            // The config's numeric type is cast straight to the enum, with no check that it
            // matches a named member.
            Type = (MyEnum.EnumTask)config.type;
            TargetValue = config.param;
            UnlockLimit = config.unlockLimit;
            Award = config.award;
        }

        /// <summary>
        /// 主线任务的基类，空方法
        /// </summary>
        public override void GoToTarget()
        {
        }

        /// <summary>
        /// 在任务中获取任务类型的图标
        /// </summary>
        /// <returns></returns>
        public override Sprite GetIcon()
        {
            return TaskUtils.GetIconByType(Type);
        }

        /// <summary>
        /// 主线任务获取奖励
        /// </summary>
        public override void GetAward()
        {
            Service.GetAward(this);
        }


        /// <summary>
        /// 初始化数值
        /// </summary>
        /// <param name="data">任务存档数据</param>
        public override void InitValue(TaskSaveData.TaskData data)
        {
            saveData = data;
            // Calling with add 0 re-clamps a saved value that is negative or above the current
            // target.
            UpdateValue();
        }

        /// <summary>
        /// 更新任务值，如果任务值发生变化则返回true
        /// </summary>
        /// <param name="add">增加的值</param>
        public override bool UpdateValue(int add = 0)
        {
            TaskSaveData taskSaveData = MyGameEntry.Save.GetSaveData<TaskSaveData>();
            int beginValue = saveData.Value;
            taskSaveData.SetTaskValue(saveData,
                Mathf.Clamp(saveData.Value + add, 0, TargetValue));

            return beginValue != saveData.Value;
        }
    }
}
