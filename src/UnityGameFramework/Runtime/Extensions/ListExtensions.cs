/*
 * Adds a uniform random pick to List<T>, using Unity's random generator.
 */
using System.Collections.Generic;

namespace UnityGameFramework.Runtime.Extensions
{
    /// <summary>
    /// List扩展
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        /// 随机取一个元素(UnityEngine.Random),列表为空时返回默认值
        /// </summary>
        public static T Random<T>(this List<T> list)
        {
            if (list.Count == 0)
            {
                return default(T);
            }

            // The int overload of Range excludes its maximum, so Count 3 gives index 0, 1 or 2.
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }
}
