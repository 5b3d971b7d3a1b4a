// Stand-in for the Unity game framework's core (namespace GameFramework): the module registry
// (GameFrameworkEntry, GameFrameworkModule), reference pool, base event args and exception.
using System;
using System.Collections.Generic;

namespace GameFramework
{
    /// <summary>
    /// A framework module: created once by GameFrameworkEntry.GetModule and updated every frame.
    /// </summary>
    internal abstract class GameFrameworkModule
    {
        /// <summary>
        /// Higher priority modules are updated first and shut down last.
        /// </summary>
        internal virtual int Priority => 0;

        internal abstract void Update(float elapseSeconds, float realElapseSeconds);

        internal abstract void Shutdown();
    }

    public static class GameFrameworkEntry
    {
        private static readonly List<GameFrameworkModule> s_Modules = new List<GameFrameworkModule>();

        /// <summary>
        /// T is a module interface IXxxManager; the module class XxxManager of the same namespace
        /// is created on the first call and kept.
        /// </summary>
        public static T GetModule<T>() where T : class
        {
            Type interfaceType = typeof(T);
            if (!interfaceType.IsInterface)
            {
                throw new GameFrameworkException(Utility.Text.Format("You must get module by interface, but '{0}' is not.", interfaceType.FullName));
            }

            foreach (GameFrameworkModule module in s_Modules)
            {
                if (module is T found)
                {
                    return found;
                }
            }

            string moduleName = Utility.Text.Format("{0}.{1}", interfaceType.Namespace, interfaceType.Name.Substring(1));
            Type moduleType = interfaceType.Assembly.GetType(moduleName) ?? TypeLookup.Find(moduleName);
            if (moduleType == null)
            {
                throw new GameFrameworkException(Utility.Text.Format("Can not find game framework module type '{0}'.", moduleName));
            }

            GameFrameworkModule created = Activator.CreateInstance(moduleType, true) as GameFrameworkModule;
            if (created == null)
            {
                throw new GameFrameworkException(Utility.Text.Format("Can not create module '{0}'.", moduleName));
            }

            int index = s_Modules.FindIndex(m => m.Priority < created.Priority);
            if (index < 0)
            {
                s_Modules.Add(created);
            }
            else
            {
                s_Modules.Insert(index, created);
            }

            return created as T;
        }

        /// <summary>
        /// Updates every module by priority; BaseComponent calls this once a frame.
        /// </summary>
        public static void Update(float elapseSeconds, float realElapseSeconds)
        {
            foreach (GameFrameworkModule module in s_Modules.ToArray())
            {
                module.Update(elapseSeconds, realElapseSeconds);
            }
        }

        /// <summary>
        /// Shuts the modules down in reverse order and forgets them.
        /// </summary>
        public static void Shutdown()
        {
            for (int i = s_Modules.Count - 1; i >= 0; i--)
            {
                s_Modules[i].Shutdown();
            }

            s_Modules.Clear();
            ReferencePool.ClearAll();
        }
    }

    /// <summary>
    /// Finds a type by full name in any loaded assembly.
    /// </summary>
    internal static class TypeLookup
    {
        public static Type Find(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }

            Type type = Type.GetType(typeName);
            if (type != null)
            {
                return type;
            }

            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName);
                if (type != null)
                {
                    return type;
                }
            }

            return null;
        }
    }

    public class GameFrameworkException : Exception
    {
        public GameFrameworkException()
        {
        }

        public GameFrameworkException(string message) : base(message)
        {
        }

        public GameFrameworkException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// An object that can be kept in the reference pool; Clear resets it on release.
    /// </summary>
    public interface IReference
    {
        void Clear();
    }

    public static class ReferencePool
    {
        private static readonly Dictionary<Type, Stack<IReference>> s_Pools = new Dictionary<Type, Stack<IReference>>();

        public static T Acquire<T>() where T : class, IReference, new()
        {
            lock (s_Pools)
            {
                if (s_Pools.TryGetValue(typeof(T), out Stack<IReference> pool) && pool.Count > 0)
                {
                    return (T)pool.Pop();
                }
            }

            return new T();
        }

        /// <summary>
        /// Clears the reference and keeps it for the next Acquire of its type.
        /// </summary>
        public static void Release(IReference reference)
        {
            if (reference == null)
            {
                throw new GameFrameworkException("Reference is invalid.");
            }

            reference.Clear();
            lock (s_Pools)
            {
                Type type = reference.GetType();
                if (!s_Pools.TryGetValue(type, out Stack<IReference> pool))
                {
                    pool = new Stack<IReference>();
                    s_Pools.Add(type, pool);
                }

                if (!pool.Contains(reference))
                {
                    pool.Push(reference);
                }
            }
        }

        public static int GetUnusedReferenceCount(Type type)
        {
            lock (s_Pools)
            {
                return s_Pools.TryGetValue(type, out Stack<IReference> pool) ? pool.Count : 0;
            }
        }

        public static void ClearAll()
        {
            lock (s_Pools)
            {
                s_Pools.Clear();
            }
        }
    }

    /// <summary>
    /// Base of the framework's event args; pooled through ReferencePool.
    /// </summary>
    public abstract class GameFrameworkEventArgs : EventArgs, IReference
    {
        public abstract void Clear();
    }
}
