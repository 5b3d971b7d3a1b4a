// Stand-in for Unity's Object.Instantiate machinery (no public Unity type): clones a GameObject hierarchy
// with its components, copying serialized fields (public or [SerializeField], non-static, not [NonSerialized])
// deeply, and remapping references that point inside the cloned hierarchy to the clone's own objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly object Skip = new object();

        // Under a parent the clone keeps the original's local values; a root clone sits where the original is.
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject srcRoot = original as GameObject ?? ((Component)original).m_GameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<(Component src, Component dst)> pairs = new List<(Component, Component)>();
            GameObject root = Build(srcRoot, map, pairs);
            root.RawName = srcRoot.RawName + "(Clone)";
            foreach ((Component src, Component dst) in pairs)
            {
                CopyFields(src, dst, map);
            }

            Transform tr = root.m_Transform;
            Transform srcTr = srcRoot.m_Transform;
            if (parent != null && !parent.m_Destroyed)
            {
                tr.m_Parent = parent;
                parent.m_Children.Add(tr);
            }
            else
            {
                tr.m_LocalPosition = srcTr.position;
                tr.m_LocalRotation = srcTr.rotation;
            }

            if (root.IsLive)
            {
                Lifecycle.Activate(root);
            }
            return original is GameObject ? root : map[original];
        }

        private static GameObject Build(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject go = new GameObject(src.RawName, false, src.m_Transform is RectTransform);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            map[src] = go;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed)
                {
                    continue;
                }
                Component copy;
                if (c is Transform)
                {
                    copy = go.m_Transform;
                }
                else
                {
                    copy = Component.Create(c.GetType(), go);
                    go.m_Components.Add(copy);
                    Engine.Register(copy);
                }
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).m_Enabled = b.m_Enabled;
                }
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                if (child.m_Destroyed)
                {
                    continue;
                }
                GameObject childCopy = Build(child.m_GameObject, map, pairs);
                childCopy.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(childCopy.m_Transform);
            }
            return go;
        }

        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object v = CloneValue(f.GetValue(src), f.FieldType, map, 0);
                if (!ReferenceEquals(v, Skip))
                {
                    f.SetValue(dst, v);
                }
            }
        }

        // This assembly's own engine types (the stand-in's built-in components).
        private static bool IsEngineType(Type t) =>
            t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);

        // The fields Unity would serialize on a component type (built-in stand-in components: all their own fields).
        private static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] cached))
            {
                return cached;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) &&
                t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral)
                    {
                        continue;
                    }
                    if (engine || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))))
                    {
                        list.Add(f);
                    }
                }
            }
            FieldInfo[] result = list.ToArray();
            s_Fields[type] = result;
            return result;
        }

        private static object CloneValue(object value, Type declared, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null on the clone, unlike Unity, whose serializer has no null for
            // serializable classes and gives the clone a fresh default instance there.
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type type = value.GetType();
            // Numbers, strings and structs of numbers (Vector3, Color, ...) are copied as they are.
            if (type.IsValueType || value is string)
            {
                return value;
            }
            if (value is Delegate || depth > 10)
            {
                return Skip;
            }
            // An array has no parameterless constructor and is an IEnumerable, so it falls through
            // to Skip and the clone keeps whatever its field initializer set, unlike Unity, which
            // copies serialized arrays element by element.
            if (value is IList list && type.GetConstructor(Type.EmptyTypes) != null)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    object v = CloneValue(item, typeof(object), map, depth + 1);
                    copy.Add(ReferenceEquals(v, Skip) ? null : v);
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is IEnumerable) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return CopyObject(value, type, map, depth);
            }
            return Skip;
        }

        // A serializable class: a fresh instance (constructor run) with its fields cloned.
        private static object CopyObject(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            object copy = Activator.CreateInstance(type, true);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    object v = CloneValue(f.GetValue(value), f.FieldType, map, depth + 1);
                    if (!ReferenceEquals(v, Skip))
                    {
                        f.SetValue(copy, v);
                    }
                }
            }
            return copy;
        }
    }
}
