/*
 * Runs every registered system from one MonoBehaviour through a static list kept in registration
 * order. Registration rejects null and a second system of the same exact type. The first Update
 * calls OnStart on each system instead of OnUpdate, and later frames call OnUpdate. LateUpdate and
 * FixedUpdate forward to the systems without waiting for that first Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityGameFramework.Runtime;
using Type = System.Type;

namespace GameMain.Managers
{
    /// <summary>
    /// 各种系统的管理器
    /// </summary>
    public class SystemManager : MonoBehaviour
    {
        /// <summary>
        /// Static, so the list outlives this component and is shared by every instance of it.
        /// </summary>
        private static readonly LinkedList<BaseSystem> s_Systems = new LinkedList<BaseSystem>();
        private bool _isStart;

        /// <summary>
        /// 与main中注册的GameFramework组件不同这个是添加到一个linkedlist里统一管理，
        /// 方便使用lateupdate和fixed和统一启动时间
        /// </summary>
        /// <param name="system"></param>
        public static void RegisterSystem(BaseSystem system)
        {
            if (system == null)
            {
                Log.Error("Game Framework component is invalid.");
                return;
            }

            Type type = system.GetType();

            for (LinkedListNode<BaseSystem> current = s_Systems.First; current != null; current = current.Next)
            {
                // Compares exact runtime types, so a subclass of a registered system still counts
                // as new.
                if (current.Value.GetType() == type)
                {
                    Log.Error("Game Framework component type '{0}' is already exist.", type.FullName);
                    return;
                }
            }

            s_Systems.AddLast(system);
        }

        /// <summary>
        /// 这个获得的是管理器
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T GetSystem<T>() where T : BaseSystem
        {
            for (var current = s_Systems.First; current != null; current = current.Next)
            {
                // Matches the exact type only. Asking for a base type finds nothing and returns
                // null.
                if (current.Value.GetType() == typeof(T))
                {
                    return current.Value as T;
                }
            }

            return default;
        }

        private void Update()
        {
            // OnStart is sent only once, so a system registered after the first Update never gets
            // it from here.
            if (!_isStart)
            {
                _isStart = true;
                foreach (var gameSystem in s_Systems)
                {
                    gameSystem.OnStart();
                }
            }
            else
            {
                foreach (var gameSystem in s_Systems)
                {
                    gameSystem.OnUpdate();
                }
            }
        }

        private void LateUpdate()
        {
            foreach (var gameSystem in s_Systems)
            {
                gameSystem.OnLateUpdate();
            }
        }

        private void FixedUpdate()
        {
            foreach (var gameSystem in s_Systems)
            {
                gameSystem.OnFixedUpdate();
            }
        }
    }
}
