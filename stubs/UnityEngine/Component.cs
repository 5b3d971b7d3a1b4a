// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour: parts of a GameObject;
// behaviours get Unity's messages (Awake, OnEnable, Start, Update, ...) from the Engine frame loop.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_Started;
        // OnEnable sent and OnDisable not yet.
        internal bool m_EnableSent;

        // Engine-side reaction of built-in components when their object becomes active (e.g. play on awake).
        internal virtual void EngineEnable()
        {
        }

        // Creates the component with its gameObject already set, then runs its constructor
        // (field initializers), as Unity has the object bound before any script code runs.
        internal static Component Create(Type type, GameObject owner)
        {
            Component c = (Component)RuntimeHelpers.GetUninitializedObject(type);
            c.m_GameObject = owner;
            type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(c, null);
            return c;
        }

        public GameObject gameObject
        {
            get
            {
                ThrowIfDestroyed();
                return m_GameObject;
            }
        }

        public Transform transform
        {
            get
            {
                ThrowIfDestroyed();
                return m_GameObject.m_Transform;
            }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (!m_Destroyed && m_Awoken && m_GameObject.IsLive)
                {
                    if (value)
                    {
                        Lifecycle.SendEnable(this);
                    }
                    else
                    {
                        Lifecycle.SendDisable(this);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }
}
