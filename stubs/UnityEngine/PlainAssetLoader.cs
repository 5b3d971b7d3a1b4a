// Stand-in for Unity's prefab and scene deserialization (no public Unity type): builds GameObject trees from
// the plain JSON prefab / scene files described in the contract — names, active flags, local transforms,
// components by full type name and their fields by name, with references by path inside the file
// ({"ref": "A/B", "component": "T"}) and to other Resources assets ({"asset": "Path"}).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class PlainAssetLoader
    {
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        private static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

        private sealed class Context
        {
            public string File;
            public GameObject PrefabRoot;
            public readonly List<GameObject> SceneRoots = new List<GameObject>();
            public readonly List<(object target, Type type, JObject fields)> Pending = new List<(object, Type, JObject)>();
        }

        /// <summary>The prefab template in a .prefab file (loaded once, kept; not in the scene, gets no messages).</summary>
        internal static GameObject LoadPrefab(string file)
        {
            string key = Path.GetFullPath(file);
            if (s_Prefabs.TryGetValue(key, out GameObject cached) && cached)
            {
                return cached;
            }
            Context ctx = new Context { File = file };
            JObject node = JObject.Parse(File.ReadAllText(file));
            GameObject root = BuildNode(node, null, true, ctx, Path.GetFileNameWithoutExtension(file));
            ctx.PrefabRoot = root;
            ApplyFields(ctx);
            s_Prefabs[key] = root;
            return root;
        }

        /// <summary>Builds a .scene file's objects into the scene; then Awake/OnEnable run on the active ones.</summary>
        internal static List<GameObject> LoadScene(string file)
        {
            Context ctx = new Context { File = file };
            JObject doc = JObject.Parse(File.ReadAllText(file));
            if (doc["objects"] is JArray objects)
            {
                foreach (JToken node in objects)
                {
                    ctx.SceneRoots.Add(BuildNode((JObject)node, null, false, ctx, "GameObject"));
                }
            }
            ApplyFields(ctx);
            foreach (GameObject root in ctx.SceneRoots)
            {
                if (root.IsLive)
                {
                    Lifecycle.Activate(root);
                }
            }
            return ctx.SceneRoots;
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
            go.layer = (int?)node["layer"] ?? 0;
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
            if (node["scale"] != null)
            {
                tr.m_LocalScale = (Vector3)ConvertToken(node["scale"], typeof(Vector3), ctx);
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
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogError("Plain asset " + ctx.File + ": no component type '" + typeName + "' (object '" + go.RawName + "').");
                        continue;
                    }
                    Component comp = null;
                    foreach (Component existing in go.m_Components)
                    {
                        if (existing.GetType() == type && !listed.Contains(existing))
                        {
                            comp = existing;
                            break;
                        }
                    }
                    if (comp == null)
                    {
                        comp = go.AddComponentInternal(type);
                        if (comp == null)
                        {
                            continue;
                        }
                    }
                    listed.Add(comp);
                    if (c["enabled"] != null && comp is Behaviour b)
                    {
                        b.m_Enabled = (bool)c["enabled"];
                    }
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
                if (!SetMember(target, type, p.Name, p.Value, ctx))
                {
                    Debug.LogWarning("Plain asset " + ctx.File + ": " + type.FullName + " has no field '" + p.Name + "'.");
                }
            }
        }

        private static bool SetMember(object target, Type type, string name, JToken value, Context ctx)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null && !f.IsLiteral)
                {
                    f.SetValue(target, ConvertToken(value, f.FieldType, ctx));
                    return true;
                }
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
                {
                    p.SetValue(target, ConvertToken(value, p.PropertyType, ctx));
                    return true;
                }
            }
            return false;
        }

        internal static Type FindType(string fullName)
        {
            if (string.IsNullOrEmpty(fullName))
            {
                return null;
            }
            if (s_Types.TryGetValue(fullName, out Type cached))
            {
                return cached;
            }
            Type found = typeof(PlainAssetLoader).Assembly.GetType(fullName);
            if (found == null)
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    found = a.GetType(fullName);
                    if (found != null)
                    {
                        break;
                    }
                }
            }
            s_Types[fullName] = found;
            return found;
        }

        private static GameObject ResolvePath(string path, Context ctx)
        {
            path = path ?? string.Empty;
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
            if (token == null || token.Type == JTokenType.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                type = underlying;
            }
            if (typeof(Object).IsAssignableFrom(type) || (type == typeof(object) && token is JObject jo && (jo["ref"] != null || jo["asset"] != null)))
            {
                return ConvertReference(token, type == typeof(object) ? typeof(Object) : type, ctx);
            }
            if (type == typeof(Vector3))
            {
                float[] f = Floats(token, 3);
                return new Vector3(f[0], f[1], f[2]);
            }
            if (type == typeof(Vector2))
            {
                float[] f = Floats(token, 2);
                return new Vector2(f[0], f[1]);
            }
            if (type == typeof(Quaternion))
            {
                JArray a = (JArray)token;
                if (a.Count == 4)
                {
                    return new Quaternion((float)a[0], (float)a[1], (float)a[2], (float)a[3]);
                }
                float[] e = Floats(token, 3);
                return Quaternion.Euler(e[0], e[1], e[2]);
            }
            if (type == typeof(Color))
            {
                JArray a = (JArray)token;
                float[] f = Floats(token, 4);
                return new Color(f[0], f[1], f[2], a.Count < 4 ? 1f : f[3]);
            }
            if (type.IsEnum)
            {
                if (token.Type == JTokenType.String)
                {
                    return Enum.Parse(type, (string)token, true);
                }
                return Enum.ToObject(type, (long)token);
            }
            if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(object))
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
            if (type.IsGenericType && IsTuple(type))
            {
                return ConvertTuple(token, type, ctx);
            }
            Type dictType = FindGeneric(type, typeof(IDictionary<,>));
            if (dictType != null)
            {
                Type[] kv = dictType.GetGenericArguments();
                IDictionary dict = (IDictionary)Activator.CreateInstance(type);
                if (token is JObject obj)
                {
                    foreach (JProperty p in obj.Properties())
                    {
                        dict[ConvertToken(new JValue(p.Name), kv[0], ctx)] = ConvertToken(p.Value, kv[1], ctx);
                    }
                }
                else
                {
                    foreach (JToken e in (JArray)token)
                    {
                        dict[ConvertToken(e["Key"], kv[0], ctx)] = ConvertToken(e["Value"], kv[1], ctx);
                    }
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
            if (token is JObject fields)
            {
                object instance = type.IsValueType ? RuntimeHelpers.GetUninitializedObject(type) : Activator.CreateInstance(type, true);
                SetMembers(instance, type, fields, ctx);
                return instance;
            }
            return token.ToObject(type);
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

        private static bool IsTuple(Type type)
        {
            string n = type.GetGenericTypeDefinition().FullName ?? string.Empty;
            return n.StartsWith("System.ValueTuple`", StringComparison.Ordinal) || n.StartsWith("System.Tuple`", StringComparison.Ordinal);
        }

        private static object ConvertTuple(JToken token, Type type, Context ctx)
        {
            Type[] args = type.GetGenericArguments();
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                JToken item = token is JArray a ? (i < a.Count ? a[i] : null) : token["Item" + (i + 1)];
                values[i] = ConvertToken(item, args[i], ctx);
            }
            return Activator.CreateInstance(type, values);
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
            if (token.Type == JTokenType.String)
            {
                return LoadAsset((string)token, type, ctx);
            }
            JObject obj = (JObject)token;
            if (obj["asset"] != null)
            {
                return LoadAsset((string)obj["asset"], type, ctx);
            }
            if (obj["ref"] == null)
            {
                // An inline engine asset (e.g. a Mesh with its bounds): a fresh one with these members.
                if (type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
                {
                    Debug.LogError("Plain asset " + ctx.File + ": a " + type.Name + " needs {\"ref\"} or {\"asset\"}.");
                    return null;
                }
                object inline = Activator.CreateInstance(type, true);
                SetMembers(inline, type, obj, ctx);
                return inline;
            }
            string path = (string)obj["ref"];
            GameObject go = ResolvePath(path, ctx);
            if (go == null)
            {
                Debug.LogError("Plain asset " + ctx.File + ": no object at path '" + path + "'.");
                return null;
            }
            string componentName = (string)obj["component"];
            if (componentName != null)
            {
                Type ct = FindType(componentName);
                Component c = ct == null ? null : go.GetComponent(ct);
                if (c == null)
                {
                    Debug.LogError("Plain asset " + ctx.File + ": no component '" + componentName + "' on '" + path + "'.");
                }
                return c;
            }
            if (type.IsInstanceOfType(go))
            {
                return go;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        private static Object LoadAsset(string path, Type type, Context ctx)
        {
            Object asset = Resources.Load(path, type == typeof(Object) ? typeof(Object) : type);
            if (asset == null)
            {
                Debug.LogError("Plain asset " + ctx.File + ": no asset '" + path + "' of type " + type.Name + " in Resources.");
            }
            return asset;
        }
    }
}
