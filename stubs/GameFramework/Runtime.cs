// Stand-in for the Unity game framework's runtime core (UnityGameFramework.Runtime): Log,
// GameEntry, BaseComponent, Helper, and the components MyGameEntry fetches that the game does not
// otherwise use (Debugger, Setting, Sound, ObjectPool); plus GameFramework.ObjectPool.ObjectBase.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// The framework's log, written to the console with its level.
    /// </summary>
    public static class Log
    {
        public static void Debug(string format, params object[] args) => Write("Debug", format, args);

        public static void Info(string format, params object[] args) => Write("Info", format, args);

        public static void Warning(string format, params object[] args) => Write("Warning", format, args);

        public static void Error(string format, params object[] args) => Write("Error", format, args);

        public static void Fatal(string format, params object[] args) => Write("Fatal", format, args);

        private static void Write(string level, string format, object[] args)
        {
            Console.WriteLine("[" + level + "] " + GameFramework.Utility.Text.Format(format, args));
        }
    }

    /// <summary>
    /// The registry of framework components; each registers itself in Awake.
    /// </summary>
    public static class GameEntry
    {
        private static readonly List<GameFrameworkComponent> s_GameFrameworkComponents = new List<GameFrameworkComponent>();

        /// <summary>
        /// The first live (not destroyed) component of exactly type T.
        /// </summary>
        public static T GetComponent<T>() where T : GameFrameworkComponent
        {
            return (T)s_GameFrameworkComponents.Find(c => c != null && c.GetType() == typeof(T));
        }

        internal static void RegisterComponent(GameFrameworkComponent gameFrameworkComponent)
        {
            s_GameFrameworkComponents.Add(gameFrameworkComponent);
        }
    }

    /// <summary>
    /// Sets the JSON helper named in m_JsonHelperTypeName and drives the framework modules every
    /// frame.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class BaseComponent : GameFrameworkComponent
    {
        [SerializeField]
        private string m_JsonHelperTypeName = null;

        protected override void Awake()
        {
            base.Awake();
            GameFramework.Utility.Json.SetJsonHelper((GameFramework.Utility.Json.IJsonHelper)Activator.CreateInstance(Type.GetType(m_JsonHelperTypeName)));
        }

        private void Update()
        {
            GameFramework.GameFrameworkEntry.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }

    public static class Helper
    {
        /// <summary>
        /// A custom helper (set in the inspector) is cloned; otherwise a new GameObject gets the
        /// component of the named helper type.
        /// </summary>
        public static T CreateHelper<T>(string helperTypeName, T customHelper) where T : MonoBehaviour
        {
            if (customHelper != null)
            {
                return UnityEngine.Object.Instantiate(customHelper);
            }

            return (T)new GameObject().AddComponent(Type.GetType(helperTypeName));
        }
    }

    [DisallowMultipleComponent]
    public sealed class DebuggerComponent : GameFrameworkComponent
    {
    }

    [DisallowMultipleComponent]
    public sealed class SettingComponent : GameFrameworkComponent
    {
    }

    [DisallowMultipleComponent]
    public sealed class SoundComponent : GameFrameworkComponent
    {
    }

    [DisallowMultipleComponent]
    public sealed class ObjectPoolComponent : GameFrameworkComponent
    {
    }
}

namespace GameFramework.ObjectPool
{
    /// <summary>
    /// A pooled object wrapping a target; Release frees the target when the pool drops it.
    /// </summary>
    public abstract class ObjectBase
    {
        public object Target { get; private set; }

        protected void Initialize(object target)
        {
            Target = target;
        }

        protected abstract void Release(bool isShutdown);
    }
}
