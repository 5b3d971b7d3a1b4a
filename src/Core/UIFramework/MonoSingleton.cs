/*
 * Gives one shared instance of T. An instance already placed in the scene registers itself in
 * Awake; otherwise GetInstance creates a new GameObject and adds T to it. Init runs once, on the
 * first GetInstance that returns that instance.
 */
using UnityEngine;

namespace Core.UIFramework
{
    /// <summary>
    /// MonoBehaviour单例
    /// GetInstance先找已经存在的实例,没有就新建一个GameObject挂上T;第一次拿到实例时调用一次Init
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        /// <summary>
        /// Cleared to null by Unity's rules once the instance is destroyed, which makes GetInstance
        /// create a new one.
        /// </summary>
        private static T _instance;

        private bool _isInit;

        public static T GetInstance()
        {
            // 被销毁的实例按Unity的规则等于null,会重新创建
            if (_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                // AddComponent时Awake会把自己登记成实例
                T instance = go.AddComponent<T>();
                // AddComponent has already run Awake, which registers the new component. This test
                // keeps whichever instance was registered first.
                if (_instance == null)
                {
                    _instance = instance;
                }
            }

            // A scene instance registered in Awake does not get its Init until the first
            // GetInstance call.
            if (!_instance._isInit)
            {
                _instance._isInit = true;
                _instance.Init();
            }

            return _instance;
        }

        /// <summary>
        /// 场景里已经挂好的实例在Awake时登记,之后GetInstance就能找到它
        /// </summary>
        protected virtual void Awake()
        {
            // A second instance does not replace the one already registered.
            if (_instance == null)
            {
                _instance = (T)this;
            }
        }

        /// <summary>
        /// 只调用一次的初始化,子类重写
        /// </summary>
        protected virtual void Init()
        {
        }
    }
}
