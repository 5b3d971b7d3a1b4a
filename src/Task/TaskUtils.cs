/*
 * Static task helpers: icon lookup in Resources by the task enum's integer value, and passing
 * progress increments to task services obtained by name from TaskLocator.
 */
using Core.Task;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Task
{
    public class TaskUtils
    {
        /// <summary>
        /// Filled with the MAIN_TASK service when it is null or empty; later calls reuse the same
        /// list.
        /// </summary>
        private static List<ITaskService> _services;
        /// <summary>
        /// Loads Image/TaskIcon/icon_ followed by the enum's integer value, for example icon_3 for
        /// value 3, and falls back to the question sprite when that asset is missing.
        /// </summary>
        public static Sprite GetIconByType(MyEnum.EnumTask type)
        {
            var sprite = Resources.Load<Sprite>($"Image/TaskIcon/icon_{(int)type}");
            if (sprite)
            {
                return sprite;
            }
            return Resources.Load<Sprite>($"Image/TaskIcon/question");
        }

        private static void UpdateValueAllService(MyEnum.EnumTask type, int add)
        {
            if(_services == null || _services.Count == 0)
            {
                _services = new List<ITaskService>()
                {
                    TaskLocator.GetService("MAIN_TASK"),
                };
            }
            foreach(var service in _services)
            {
                service.UpdateValue(type, add);
            }
        }


        public static void JumpToUI(MyEnum.EnumTask type)
        {
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// 用MainTask更新
        /// </summary>
        /// <param name="type"></param>
        /// <param name="add"></param>
        public static void UpdateMainTask(MyEnum.EnumTask type, int add = 0)
        {
            // Looks the service up on every call instead of going through _services.
            var service = TaskLocator.GetService("MAIN_TASK");
            service.UpdateValue(type, add);
        }


    }
}
