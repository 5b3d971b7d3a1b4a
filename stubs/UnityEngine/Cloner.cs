// Stand-in for Unity's Object.Instantiate machinery (no public Unity type): clones a GameObject hierarchy
// with its components, copying serialized fields (public or [SerializeField], non-static, not [NonSerialized])
// deeply, and remapping references that point inside the cloned hierarchy to the clone's own objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly object Skip = new object();

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            GameObject srcRoot = original as GameObject ?? (original as Component)?.m_GameObject;
            if (srcRoot == null)
            {
                return CloneAsset(original);
            }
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
            if (position.HasValue)
            {
                tr.position = position.Value;
                tr.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent == null)
            {
                // A root clone sits where the original is in the world.
                tr.m_LocalPosition = srcTr.position;
                tr.m_LocalRotation = srcTr.rotation;
            }
            else if (worldPositionStays)
            {
                tr.position = srcTr.position;
                tr.rotation = srcTr.rotation;
                Vector3 ws = srcTr.lossyScale;
                Vector3 ps = parent.lossyScale;
                tr.m_LocalScale = new Vector3(ps.x == 0f ? 0f : ws.x / ps.x, ps.y == 0f ? 0f : ws.y / ps.y, ps.z == 0f ? 0f : ws.z / ps.z);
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
            go.layer = src.layer;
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

        private static Object CloneAsset(Object original)
        {
            Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
            for (Type t = original.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(copy, f.GetValue(original));
                }
            }
            // A fresh instance id: run Object's own field initializers through its constructor.
            typeof(Object).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
                .Invoke(copy, null);
            copy.RawName = original.RawName + "(Clone)";
            return copy;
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

        /// <summary>True for this assembly's own engine types (the stand-in's built-in components and values).</summary>
        internal static bool IsEngineType(Type t) =>
            t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);

        /// <summary>The fields Unity would serialize on a component type (built-in stand-in components: all their own fields).</summary>
        internal static FieldInfo[] SerializedFields(Type type)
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
                    if (engine || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || HasOdinSerialize(f))))
                    {
                        list.Add(f);
                    }
                }
            }
            FieldInfo[] result = list.ToArray();
            s_Fields[type] = result;
            return result;
        }

        private static bool HasOdinSerialize(FieldInfo f)
        {
            foreach (object a in f.GetCustomAttributes(true))
            {
                if (a.GetType().Name == "OdinSerializeAttribute")
                {
                    return true;
                }
            }
            return false;
        }

        private static object CloneValue(object value, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            if (value is Delegate || depth > 10)
            {
                return Skip;
            }
            if (value is Array array)
            {
                Type elem = type.GetElementType();
                Array copy = Array.CreateInstance(elem, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object v = CloneValue(array.GetValue(i), elem, map, depth + 1);
                    copy.SetValue(ReferenceEquals(v, Skip) ? null : v, i);
                }
                return copy;
            }
            if (type.IsValueType)
            {
                return IsPlainStruct(type) ? value : CopyObject(value, type, map, depth, true);
            }
            if (value is IDictionary dict && type.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dict)
                {
                    object k = CloneValue(e.Key, typeof(object), map, depth + 1);
                    object v = CloneValue(e.Value, typeof(object), map, depth + 1);
                    if (!ReferenceEquals(k, Skip) && k != null)
                    {
                        copy[k] = ReferenceEquals(v, Skip) ? null : v;
                    }
                }
                return copy;
            }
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
                return CopyObject(value, type, map, depth, false);
            }
            return Skip;
        }

        private static readonly Dictionary<Type, bool> s_Plain = new Dictionary<Type, bool>();

        // A struct of numbers only (Vector3, Color, ...) is copied as it is.
        private static bool IsPlainStruct(Type type)
        {
            if (s_Plain.TryGetValue(type, out bool plain))
            {
                return plain;
            }
            plain = true;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type ft = f.FieldType;
                if (!(ft.IsPrimitive || ft.IsEnum || (ft.IsValueType && ft != type && IsPlainStruct(ft))))
                {
                    plain = false;
                    break;
                }
            }
            s_Plain[type] = plain;
            return plain;
        }

        // A serializable class or struct: a fresh instance (constructor run for classes) with its fields cloned.
        private static object CopyObject(object value, Type type, Dictionary<Object, Object> map, int depth, bool isStruct)
        {
            object copy = isStruct ? RuntimeHelpers.GetUninitializedObject(type) : Activator.CreateInstance(type, true);
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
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
                    else if (isStruct)
                    {
                        f.SetValue(copy, f.GetValue(value));
                    }
                }
            }
            return copy;
        }
    }
}
