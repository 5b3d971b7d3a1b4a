// Stand-in for Unity's UnityEngine.GameObject: a named node holding components (the first is its Transform),
// with active state (OnEnable/OnDisable down the hierarchy) and tag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        // Templates are prefab assets loaded from Resources: not in the scene, they get no messages.
        internal bool m_IsTemplate;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
            : this(name, false)
        {
        }

        internal GameObject(string name, bool template, bool rect = false)
        {
            RawName = name;
            m_IsTemplate = template;
            Transform tr = rect ? new RectTransform() : new Transform();
            tr.m_GameObject = this;
            m_Transform = tr;
            m_Components.Add(tr);
            Engine.RegisterGameObject(this);
        }

        public Transform transform
        {
            get
            {
                ThrowIfDestroyed();
                return m_Transform;
            }
        }

        public GameObject gameObject => this;

        /// <summary>
        /// This stub accepts any string as a tag. Unity throws a UnityException when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        // In the scene and active: its components get messages.
        internal bool IsLive => !m_IsTemplate && !m_Destroyed && activeInHierarchy;

        public void SetActive(bool value)
        {
            ThrowIfDestroyed();
            if (m_ActiveSelf == value)
            {
                return;
            }
            if (value)
            {
                m_ActiveSelf = true;
                if (IsLive)
                {
                    Lifecycle.Activate(this);
                }
            }
            else
            {
                List<GameObject> wasLive = IsLive ? Lifecycle.CollectLive(this) : null;
                m_ActiveSelf = false;
                if (wasLive != null)
                {
                    Lifecycle.Deactivate(wasLive);
                }
            }
        }

        // ---- Components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            ThrowIfDestroyed();
            Component c = AddComponentInternal(componentType);
            if (c != null && IsLive)
            {
                Lifecycle.AwakeAndEnable(c);
            }
            return c;
        }

        // Adds without sending messages (loaders and Instantiate send them once the whole tree is built).
        internal Component AddComponentInternal(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    return m_Transform.ReplaceWithRect();
                }
                return componentType.IsInstanceOfType(m_Transform) ? m_Transform : null;
            }
            foreach (object attr in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type t = ((RequireComponent)attr).m_Type0;
                if (GetComponent(t) == null)
                {
                    Component added = AddComponentInternal(t);
                    if (IsLive)
                    {
                        Lifecycle.AwakeAndEnable(added);
                    }
                }
            }
            Component c = Component.Create(componentType, this);
            m_Components.Add(c);
            Engine.Register(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        private void CollectComponents<T>(Type type, List<T> into)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    into.Add((T)(object)c);
                }
            }
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        private Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return null;
            }
            Component c = GetComponent(type);
            if (c != null)
            {
                return c;
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                if (includeInactive || child.m_GameObject.m_ActiveSelf)
                {
                    c = child.m_GameObject.GetComponentInChildren(type, includeInactive);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                CollectInChildren(typeof(T), includeInactive, list);
            }
            return list.ToArray();
        }

        private void CollectInChildren<T>(Type type, bool includeInactive, List<T> into)
        {
            CollectComponents(type, into);
            foreach (Transform child in m_Transform.m_Children)
            {
                if (includeInactive || child.m_GameObject.m_ActiveSelf)
                {
                    child.m_GameObject.CollectInChildren(type, includeInactive, into);
                }
            }
        }
    }
}
