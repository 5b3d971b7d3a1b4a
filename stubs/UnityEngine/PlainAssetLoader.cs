// Stand-in for Unity's prefab and scene deserialization (no public Unity type): builds GameObject trees from
// plain JSON prefab / scene files, which stand here for Unity's editor assets. A file is {"objects": [...]}: each
// object has its name, active flag, tag, local position and rotation, children, components by full type name and
// their serialized fields by name, with references by path inside the file ({"ref": "A/B", "component": "T"})
// and to other Resources assets ({"asset": "Path"}).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class PlainAssetLoader
    {
        private static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

        private sealed class Context
        {
            public GameObject PrefabRoot;
            public readonly List<GameObject> SceneRoots = new List<GameObject>();
            public readonly List<(object target, Type type, JObject fields)> Pending = new List<(object, Type, JObject)>();
        }

        // The prefab template in a .prefab file (loaded once, kept; not in the scene, gets no messages).
        internal static GameObject LoadPrefab(string file)
        {
            string key = Path.GetFullPath(file);
            if (s_Prefabs.TryGetValue(key, out GameObject cached) && cached)
            {
                return cached;
            }
            Context ctx = new Context();
            JObject node = JObject.Parse(File.ReadAllText(file));
            GameObject root = BuildNode(node, null, true, ctx, Path.GetFileNameWithoutExtension(file));
            ctx.PrefabRoot = root;
            ApplyFields(ctx);
            s_Prefabs[key] = root;
            return root;
        }

        // Builds a .scene file's objects into the scene; then Awake/OnEnable run on the active ones.
        internal static void LoadScene(string file)
        {
            Context ctx = new Context();
            foreach (JToken node in JObject.Parse(File.ReadAllText(file))["objects"])
            {
                ctx.SceneRoots.Add(BuildNode((JObject)node, null, false, ctx, "GameObject"));
            }
            ApplyFields(ctx);
            foreach (GameObject root in ctx.SceneRoots)
            {
                if (root.IsLive)
                {
                    Lifecycle.Activate(root);
                }
            }
        }

        private static GameObject BuildNode(JObject node, Transform parent, bool template, Context ctx, string defaultName)
        {
            JArray components = node["components"] as JArray;
            bool rect = false;
            if (components != null)
            {
                foreach (JToken c in components)
                {
                    rect |= (string)c["type"] == typeof(RectTransform).FullName;
                }
            }
            GameObject go = new GameObject((string)node["name"] ?? defaultName, template, rect);
            go.m_ActiveSelf = node["active"] == null || (bool)node["active"];
            go.tag = (string)node["tag"] ?? "Untagged";
            Transform tr = go.m_Transform;
            if (parent != null)
            {
                tr.m_Parent = parent;
                parent.m_Children.Add(tr);
            }
            if (node["position"] != null)
            {
                tr.m_LocalPosition = (Vector3)ConvertToken(node["position"], typeof(Vector3), ctx);
            }
            if (node["rotation"] != null)
            {
                tr.m_LocalRotation = (Quaternion)ConvertToken(node["rotation"], typeof(Quaternion), ctx);
            }

            if (components != null)
            {
                // Components that RequireComponent added before the file listed them are taken, not doubled.
                HashSet<Component> listed = new HashSet<Component>(ReferenceEqualityComparer.Instance);
                foreach (JToken token in components)
                {
                    JObject c = (JObject)token;
                    string typeName = (string)c["type"];
                    Type type = FindType(typeName);
                    Component comp = null;
                    foreach (Component existing in go.m_Components)
                    {
                        if (existing.GetType() == type && !listed.Contains(existing))
                        {
                            comp = existing;
                            break;
                        }
                    }
                    comp ??= go.AddComponentInternal(type);
                    listed.Add(comp);
                    if (c["fields"] is JObject fields)
                    {
                        ctx.Pending.Add((comp, type, fields));
                    }
                }
            }

            if (node["children"] is JArray children)
            {
                foreach (JToken child in children)
                {
                    BuildNode((JObject)child, tr, template, ctx, "GameObject");
                }
            }
            return go;
        }

        private static void ApplyFields(Context ctx)
        {
            foreach ((object target, Type type, JObject fields) in ctx.Pending)
            {
                SetMembers(target, type, fields, ctx);
            }
        }

        private static void SetMembers(object target, Type type, JObject fields, Context ctx)
        {
            foreach (JProperty p in fields.Properties())
            {
                SetMember(target, type, p.Name, p.Value, ctx);
            }
        }

        private static void SetMember(object target, Type type, string name, JToken value, Context ctx)
        {
            // Unity's serializer fills only serializable fields, so it skips private fields
            // without SerializeField, readonly fields and properties. This stub writes any
            // declared field that is not const, including private and readonly ones. Failing that,
            // it writes a writable property, which runs its setter.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null && !f.IsLiteral)
                {
                    f.SetValue(target, ConvertToken(value, f.FieldType, ctx));
                    return;
                }
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
                {
                    p.SetValue(target, ConvertToken(value, p.PropertyType, ctx));
                    return;
                }
            }
        }

        private static Type FindType(string fullName) => typeof(PlainAssetLoader).Assembly.GetType(fullName);

        private static GameObject ResolvePath(string path, Context ctx)
        {
            if (ctx.PrefabRoot != null)
            {
                if (path.Length == 0)
                {
                    return ctx.PrefabRoot;
                }
                return ctx.PrefabRoot.m_Transform.Find(path)?.m_GameObject;
            }
            string first = path;
            string rest = string.Empty;
            int slash = path.IndexOf('/');
            if (slash >= 0)
            {
                first = path.Substring(0, slash);
                rest = path.Substring(slash + 1);
            }
            foreach (GameObject root in ctx.SceneRoots)
            {
                if (root.RawName == first)
                {
                    Transform t = rest.Length == 0 ? root.m_Transform : root.m_Transform.Find(rest);
                    if (t != null)
                    {
                        return t.m_GameObject;
                    }
                }
            }
            return null;
        }

        private static object ConvertToken(JToken token, Type type, Context ctx)
        {
            if (typeof(Object).IsAssignableFrom(type) || (type == typeof(object) && token is JObject jo && (jo["ref"] != null || jo["asset"] != null)))
            {
                return ConvertReference(token, type == typeof(object) ? typeof(Object) : type, ctx);
            }
            if (type == typeof(Vector3))
            {
                float[] f = Floats(token, 3);
                return new Vector3(f[0], f[1], f[2]);
            }
            if (type == typeof(Quaternion))
            {
                float[] e = Floats(token, 3);
                return Quaternion.Euler(e[0], e[1], e[2]);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, (string)token, true);
            }
            // Here a field typed object takes the raw JSON value, whereas Unity's serializer does
            // not serialize plain object fields.
            if (type.IsPrimitive || type == typeof(string) || type == typeof(object))
            {
                return token.ToObject(type);
            }
            if (type.IsArray)
            {
                Type elem = type.GetElementType();
                JArray a = (JArray)token;
                Array array = Array.CreateInstance(elem, a.Count);
                for (int i = 0; i < a.Count; i++)
                {
                    array.SetValue(ConvertToken(a[i], elem, ctx), i);
                }
                return array;
            }
            // This stub builds dictionaries from JSON objects, converting each property name to a
            // key. Unity's serializer does not serialize dictionaries at all.
            Type dictType = FindGeneric(type, typeof(IDictionary<,>));
            if (dictType != null)
            {
                Type[] kv = dictType.GetGenericArguments();
                IDictionary dict = (IDictionary)Activator.CreateInstance(type);
                foreach (JProperty p in ((JObject)token).Properties())
                {
                    dict[ConvertToken(new JValue(p.Name), kv[0], ctx)] = ConvertToken(p.Value, kv[1], ctx);
                }
                return dict;
            }
            Type listType = FindGeneric(type, typeof(IList<>));
            if (listType != null && token is JArray items)
            {
                Type elem = listType.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JToken e in items)
                {
                    list.Add(ConvertToken(e, elem, ctx));
                }
                return list;
            }
            object instance = Activator.CreateInstance(type, true);
            SetMembers(instance, type, (JObject)token, ctx);
            return instance;
        }

        private static float[] Floats(JToken token, int count)
        {
            JArray a = (JArray)token;
            float[] f = new float[count];
            for (int i = 0; i < count && i < a.Count; i++)
            {
                f[i] = (float)a[i];
            }
            return f;
        }

        private static Type FindGeneric(Type type, Type openInterface)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == openInterface)
            {
                return type;
            }
            foreach (Type i in type.GetInterfaces())
            {
                if (i.IsGenericType && i.GetGenericTypeDefinition() == openInterface)
                {
                    return i;
                }
            }
            return null;
        }

        private static object ConvertReference(JToken token, Type type, Context ctx)
        {
            if (token["asset"] != null)
            {
                return Resources.Load((string)token["asset"], type);
            }
            GameObject go = ResolvePath((string)token["ref"], ctx);
            string componentName = (string)token["component"];
            if (componentName != null)
            {
                return go.GetComponent(FindType(componentName));
            }
            return type.IsInstanceOfType(go) ? go : go.GetComponent(type);
        }
    }
}
