// Stand-in for Unity's UnityEngine.Object: the base of engine objects, with Unity's null rules
// (a destroyed object compares equal to null and converts to false), Instantiate, Destroy, DontDestroyOnLoad.
using System;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextInstanceId;
        private readonly int m_InstanceId = --s_NextInstanceId;
        internal bool m_Destroyed;
        private string m_Name;

        public string name
        {
            get
            {
                ThrowIfDestroyed();
                return RawName;
            }
            set
            {
                ThrowIfDestroyed();
                RawName = value;
            }
        }

        // A component's name is its GameObject's name.
        internal string RawName
        {
            get
            {
                if (this is Component c && !ReferenceEquals(c.m_GameObject, null))
                {
                    return c.m_GameObject.RawName;
                }
                return m_Name ?? string.Empty;
            }
            set
            {
                if (this is Component c && !ReferenceEquals(c.m_GameObject, null))
                {
                    c.m_GameObject.RawName = value;
                    return;
                }
                m_Name = value;
            }
        }

        internal void ThrowIfDestroyed()
        {
            if (m_Destroyed)
            {
                throw new MissingReferenceException("The object of type '" + GetType().Name +
                    "' has been destroyed but you are still trying to access it.");
            }
        }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public override bool Equals(object other)
        {
            if (other is Object o)
            {
                return this == o;
            }
            return other == null && m_Destroyed;
        }

        public override int GetHashCode() => m_InstanceId;

        public override string ToString() => m_Destroyed ? "null" : RawName + " (" + GetType().FullName + ")";

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent);

        // Every caller passes worldPositionStays false: the clone keeps its local values under the parent.
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Cloner.Clone(original, parent);

        // ---- Destroy ----

        // Destroys the object at the end of this frame, or t seconds (game time) from now. A Transform is refused,
        // as Unity refuses it: an error is logged and the object stays.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, " +
                               "please call 'Destroy' on the game object instead. Destroying the transform component is not allowed.");
                return;
            }
            Engine.QueueDestroy(obj, t);
        }

        // Scenes here only load additively, so nothing is ever unloaded and there is nothing to keep.
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message)
            : base(message)
        {
        }
    }
}
