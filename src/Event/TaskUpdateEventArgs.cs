/*
 * Signals that task state changed and carries no payload: Create only takes a pooled instance and
 * Id returns the type-wide EventId. MainTaskService fires it after a delay once a task value has
 * moved.
 */
using System;
using GameFramework;
using GameFramework.Event;
using GameMain.Data;
using GameMain.Save;
using UnityEngine;
using UnityGameFramework.Runtime;
using Object = UnityEngine.Object;

namespace Event
{
    /// <summary>
    /// 任务状态变化
    /// </summary>
    public class TaskUpdateEventArgs : GameEventArgs
    {
        /// <summary>
        /// 事件ID号
        /// </summary>
        public static readonly int EventId = typeof(TaskUpdateEventArgs).GetHashCode();

        public override int Id => EventId;

        public static TaskUpdateEventArgs Create()
        {
            return ReferencePool.Acquire<TaskUpdateEventArgs>();
        }


        public override void Clear()
        {
        }
    }
}
