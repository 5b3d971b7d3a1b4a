// Stand-in for Unity's message dispatch (part of the engine, no public Unity type): finds the messages
// (Awake, OnEnable, Start, Update, ...) by reflection on private/protected/public instance methods, walking
// base classes, and sends them in Unity's order when objects activate, deactivate and get destroyed.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        private static MethodInfo FindMessage(Type type, string name, Type[] parameters)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, parameters, null);
                if (found != null)
                {
                    break;
                }
            }
            s_Methods[(type, name)] = found;
            return found;
        }

        // Sends a message to a script; an exception is logged with its stack and does not stop the caller.
        internal static void Send(Component c, string name)
        {
            if (!(c is MonoBehaviour))
            {
                return;
            }
            MethodInfo m = FindMessage(c.GetType(), name, Type.EmptyTypes);
            if (m != null)
            {
                Call(m, c, null);
            }
        }

        internal static void Send(Component c, string name, bool arg)
        {
            if (!(c is MonoBehaviour))
            {
                return;
            }
            MethodInfo m = FindMessage(c.GetType(), name, new[] { typeof(bool) });
            if (m != null)
            {
                Call(m, c, new object[] { arg });
            }
        }

        private static void Call(MethodInfo m, object target, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // The object and its descendants that are active in the hierarchy, parents first.
        internal static List<GameObject> CollectLive(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            Collect(go, list);
            return list;
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf && !child.m_Destroyed)
                {
                    Collect(child.m_GameObject, into);
                }
            }
        }

        // The object became active in the hierarchy: Awake (first time) and OnEnable, object by object.
        internal static void Activate(GameObject root)
        {
            foreach (GameObject go in CollectLive(root))
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!go.IsLive)
                    {
                        break;
                    }
                    if (!c.m_Destroyed)
                    {
                        AwakeAndEnable(c);
                    }
                }
            }
        }

        internal static void AwakeAndEnable(Component c)
        {
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.m_Enabled && !b.m_EnableSent && !b.m_Destroyed && b.m_GameObject.IsLive)
            {
                SendEnable(b);
            }
            else if (!(c is Behaviour) && !c.m_Destroyed && c.m_GameObject.IsLive)
            {
                c.EngineEnable();
            }
        }

        internal static void SendEnable(Behaviour b)
        {
            if (b.m_EnableSent)
            {
                return;
            }
            b.m_EnableSent = true;
            Send(b, "OnEnable");
        }

        internal static void SendDisable(Behaviour b)
        {
            if (!b.m_EnableSent)
            {
                return;
            }
            b.m_EnableSent = false;
            Send(b, "OnDisable");
        }

        // These objects stopped being active in the hierarchy: OnDisable.
        internal static void Deactivate(List<GameObject> wasLive)
        {
            foreach (GameObject go in wasLive)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is Behaviour b && !b.m_Destroyed)
                    {
                        SendDisable(b);
                    }
                }
            }
        }
    }
}
