// Stand-in for the Unity game framework's core (namespace GameFramework): the module registry
// (GameFrameworkEntry, GameFrameworkModule), reference pool and base event args.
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
        /// Higher priority modules are updated first.
        /// </summary>
        internal virtual int Priority => 0;

        internal virtual void Update(float elapseSeconds, float realElapseSeconds)
        {
        }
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
            foreach (GameFrameworkModule module in s_Modules)
            {
                if (module is T found)
                {
                    return found;
                }
            }

            Type interfaceType = typeof(T);
            Type moduleType = interfaceType.Assembly.GetType(interfaceType.Namespace + "." + interfaceType.Name.Substring(1));
            GameFrameworkModule created = (GameFrameworkModule)Activator.CreateInstance(moduleType, true);
            int index = s_Modules.FindIndex(m => m.Priority < created.Priority);
            s_Modules.Insert(index < 0 ? s_Modules.Count : index, created);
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
            return s_Pools.TryGetValue(typeof(T), out Stack<IReference> pool) && pool.Count > 0 ? (T)pool.Pop() : new T();
        }

        /// <summary>
        /// Clears the reference and keeps it for the next Acquire of its type.
        /// </summary>
        public static void Release(IReference reference)
        {
            reference.Clear();
            if (!s_Pools.TryGetValue(reference.GetType(), out Stack<IReference> pool))
            {
                pool = new Stack<IReference>();
                s_Pools.Add(reference.GetType(), pool);
            }

            if (!pool.Contains(reference))
            {
                pool.Push(reference);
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
