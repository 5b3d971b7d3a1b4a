/*
 * Abstract pooled task whose progress lives in saveData, which subclasses assign in InitValue.
 * CurValue exposes that progress, and completion compares it with TargetValue.
 */
using GameMain.Save;
using GameFramework;
using MyEnum;
using UnityEngine;

namespace Core.Task
{
    public abstract class BaseTask : IReference
    {
        public string Award;
        public string Des;

        public int ID;

        /// <summary>
        /// Subclasses assign this in InitValue; CurValue and IsComplete both read its Value.
        /// </summary>
        protected TaskSaveData.TaskData saveData;


        public int TargetValue;
        public EnumTask Type;
        public int UnlockLimit;

        public int CurValue => saveData.Value;

        public abstract void InitValue(TaskSaveData.TaskData data);

        public void Clear()
        {
        }

        /// <summary>
        ///     更新任务值
        /// </summary>
        /// <param name="add"></param>
        /// <returns>是否完成任务</returns>
        public abstract bool UpdateValue(int add = 0);

        public virtual bool IsComplete()
        {
            // Reaching the target counts as complete, not only passing it: a Value of 10 with a
            // TargetValue of 10 returns true.
            return saveData.Value >= TargetValue;
        }

        public abstract void GoToTarget();

        public abstract Sprite GetIcon();

        public abstract void GetAward();
    }
}
