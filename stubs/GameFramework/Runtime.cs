// Stand-in for the Unity game framework's runtime core (UnityGameFramework.Runtime): Log,
// GameEntry, BaseComponent, Helper, and the components MyGameEntry fetches that the game does not
// otherwise use (Debugger, Setting, Sound, ObjectPool); plus GameFramework.ObjectPool.ObjectBase.
using System;
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// The framework's log, written to the console with its level.
    /// </summary>
    public static class Log
    {
        public static void Debug(string message) => Write("Debug", message);

        public static void Debug(string format, params object[] args) => Write("Debug", GameFramework.Utility.Text.Format(format, args));

        public static void Info(string message) => Write("Info", message);

        public static void Info(string format, params object[] args) => Write("Info", GameFramework.Utility.Text.Format(format, args));

        public static void Warning(string message) => Write("Warning", message);

        public static void Warning(string format, params object[] args) => Write("Warning", GameFramework.Utility.Text.Format(format, args));

        public static void Error(string message) => Write("Error", message);

        public static void Error(string format, params object[] args) => Write("Error", GameFramework.Utility.Text.Format(format, args));

        public static void Fatal(string message) => Write("Fatal", message);

        public static void Fatal(string format, params object[] args) => Write("Fatal", GameFramework.Utility.Text.Format(format, args));

        private static void Write(string level, string message)
        {
            Console.WriteLine("[" + level + "] " + message);
        }
    }

    /// <summary>
    /// The registry of framework components; each registers itself in Awake.
    /// </summary>
    public static class GameEntry
    {
        private static readonly LinkedList<GameFrameworkComponent> s_GameFrameworkComponents = new LinkedList<GameFrameworkComponent>();

        public static T GetComponent<T>() where T : GameFrameworkComponent
        {
            return (T)GetComponent(typeof(T));
        }

        public static GameFrameworkComponent GetComponent(Type type)
        {
            for (LinkedListNode<GameFrameworkComponent> current = s_GameFrameworkComponents.First; current != null; current = current.Next)
            {
                if (current.Value != null && current.Value.GetType() == type)
                {
                    return current.Value;
                }
            }

            return null;
        }

        public static GameFrameworkComponent GetComponent(string typeName)
        {
            for (LinkedListNode<GameFrameworkComponent> current = s_GameFrameworkComponents.First; current != null; current = current.Next)
            {
                Type type = current.Value != null ? current.Value.GetType() : null;
                if (type != null && (type.FullName == typeName || type.Name == typeName))
                {
                    return current.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// A second live component of the same type is refused; destroyed ones are forgotten first.
        /// </summary>
        internal static void RegisterComponent(GameFrameworkComponent gameFrameworkComponent)
        {
            if (gameFrameworkComponent == null)
            {
                Log.Error("Game Framework component is invalid.");
                return;
            }

            LinkedListNode<GameFrameworkComponent> node = s_GameFrameworkComponents.First;
            while (node != null)
            {
                LinkedListNode<GameFrameworkComponent> next = node.Next;
                if (node.Value == null)
                {
                    s_GameFrameworkComponents.Remove(node);
                }
                else if (node.Value.GetType() == gameFrameworkComponent.GetType())
                {
                    Log.Error("Game Framework component type '{0}' is already exist.", gameFrameworkComponent.GetType().FullName);
                    return;
                }

                node = next;
            }

            s_GameFrameworkComponents.AddLast(gameFrameworkComponent);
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

        private bool m_JsonHelperSet = false;

        protected override void Awake()
        {
            base.Awake();
            SetJsonHelper();
        }

        /// <summary>
        /// A type name set after Awake (on an object that was already active) is taken here.
        /// </summary>
        private void Start()
        {
            if (!m_JsonHelperSet)
            {
                SetJsonHelper();
            }
        }

        private void SetJsonHelper()
        {
            if (string.IsNullOrEmpty(m_JsonHelperTypeName))
            {
                return;
            }

            Type jsonHelperType = TypeLookup.Find(m_JsonHelperTypeName);
            if (jsonHelperType == null)
            {
                Log.Error("Can not find JSON helper type '{0}'.", m_JsonHelperTypeName);
                return;
            }

            GameFramework.Utility.Json.IJsonHelper jsonHelper = Activator.CreateInstance(jsonHelperType) as GameFramework.Utility.Json.IJsonHelper;
            if (jsonHelper == null)
            {
                Log.Error("Can not create JSON helper instance '{0}'.", m_JsonHelperTypeName);
                return;
            }

            GameFramework.Utility.Json.SetJsonHelper(jsonHelper);
            m_JsonHelperSet = true;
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
            T helper = null;
            if (customHelper != null)
            {
                helper = UnityEngine.Object.Instantiate(customHelper);
            }
            else if (!string.IsNullOrEmpty(helperTypeName))
            {
                Type helperType = TypeLookup.Find(helperTypeName);
                if (helperType == null)
                {
                    Log.Warning("Can not find helper type '{0}'.", helperTypeName);
                    return null;
                }

                if (!typeof(T).IsAssignableFrom(helperType))
                {
                    Log.Warning("Type '{0}' is not assignable from '{1}'.", typeof(T).FullName, helperType.FullName);
                    return null;
                }

                helper = (T)new GameObject().AddComponent(helperType);
            }
            else
            {
                Log.Warning("You must set helper type name or custom helper with '{0}' type first.", typeof(T).FullName);
                return null;
            }

            return helper;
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
    public abstract class ObjectBase : IReference
    {
        public string Name { get; private set; }

        public object Target { get; private set; }

        public bool Locked { get; set; }

        public DateTime LastUseTime { get; internal set; }

        protected void Initialize(object target)
        {
            Initialize(null, target);
        }

        protected void Initialize(string name, object target)
        {
            if (target == null)
            {
                throw new GameFrameworkException("Target is invalid.");
            }

            Name = name ?? string.Empty;
            Target = target;
            Locked = false;
            LastUseTime = DateTime.UtcNow;
        }

        public virtual void Clear()
        {
            Name = null;
            Target = null;
            Locked = false;
            LastUseTime = default;
        }

        protected abstract void Release(bool isShutdown);
    }
}
