/*
 * Reports a currency change as a pooled event argument holding the currency type and the amount of
 * the change. Create takes an instance from ReferencePool and fills it through the private Init,
 * which is the only place the private setters are written. Id returns the type-wide EventId for
 * routing.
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
    /// 货币发生变化
    /// </summary>
    public class CurrencyChangeEventArgs : GameEventArgs
    {
        /// <summary>
        /// 事件ID号
        /// </summary>
        public static readonly int EventId = typeof(CurrencyChangeEventArgs).GetHashCode();

        public override int Id => EventId;

        /// <summary>
        /// 货币类型
        /// </summary>
        public MyEnum.EnumCurrency CurrencyType { get; private set; }

        /// <summary>
        /// 变化量
        /// </summary>
        public float Num { get; private set; }

        public static CurrencyChangeEventArgs Create(MyEnum.EnumCurrency currencyType, float num)
        {
            CurrencyChangeEventArgs args = ReferencePool.Acquire<CurrencyChangeEventArgs>();
            args.Init(currencyType, num);
            return args;
        }

        private void Init(MyEnum.EnumCurrency currencyType, float num)
        {
            CurrencyType = currencyType;
            Num = num;
        }


        /// <summary>
        /// Resets nothing, so a pooled instance keeps its old CurrencyType and Num until the next
        /// Create overwrites them.
        /// </summary>
        public override void Clear()
        {
        }
    }
}
