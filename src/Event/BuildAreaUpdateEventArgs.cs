/*
 * Carries a block ID in a pooled event argument so listeners can react when a build area's state
 * changes. Create takes an instance from ReferencePool and sets ContentId, and Id returns the
 * type-wide EventId that the event system uses for routing. Clear resets nothing, so ContentId
 * keeps its last value until the next Create overwrites it.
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
    /// 建筑区块状态更新事件
    /// </summary>
    public class BuildAreaUpdateEventArgs : GameEventArgs
    {
        /// <summary>
        /// 事件ID号
        /// </summary>
        public static readonly int EventId = typeof(BuildAreaUpdateEventArgs).GetHashCode();

        /// <summary>
        /// 区块ID
        /// </summary>
        public int ContentId;

        public override int Id => EventId;

        public static BuildAreaUpdateEventArgs Create(int contentId)
        {
            BuildAreaUpdateEventArgs args = ReferencePool.Acquire<BuildAreaUpdateEventArgs>();
            args.ContentId = contentId;
            return args;
        }

        public override void Clear()
        {
        }
    }
}
