// Stand-in for Unity's UnityEngine.Resources: loads by path (no extension) from Engine.ResourcesRoot —
// .prefab files as GameObject templates, .json/.txt files as TextAsset, images as blank Sprites named after them.
// A missing path gives null. Assets are loaded once and the same object is returned after.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> s_Assets = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path.Length == 0 || !Directory.Exists(Path.Combine(Engine.ResourcesRoot, Path.GetDirectoryName(path))))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(Path.Combine(Engine.ResourcesRoot, Path.GetDirectoryName(path)), Path.GetFileName(path) + ".*"))
            {
                Object asset = LoadFile(file, systemTypeInstance);
                if (asset != null)
                {
                    return asset;
                }
            }
            return null;
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));

        // Done at the end of the next frame, carrying what Load gives.
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest(path, type);

        private static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file);
            string name = Path.GetFileNameWithoutExtension(file);
            if (ext == ".prefab")
            {
                GameObject template = PlainAssetLoader.LoadPrefab(file);
                return typeof(Component).IsAssignableFrom(type) ? template.GetComponent(type) : template;
            }
            Type assetType = ext == ".json" || ext == ".txt" ? typeof(TextAsset) : ext == ".png" || ext == ".jpg" ? typeof(Sprite) : null;
            if (assetType == null || !type.IsAssignableFrom(assetType))
            {
                return null;
            }
            string key = Path.GetFullPath(file);
            if (s_Assets.TryGetValue((key, assetType), out Object cached) && cached)
            {
                return cached;
            }
            Object asset = assetType == typeof(TextAsset) ? new TextAsset(File.ReadAllText(file)) : new Sprite();
            asset.RawName = name;
            s_Assets[(key, assetType)] = asset;
            return asset;
        }
    }

    // Stand-in for Unity's AsyncOperation: done at the end of the frame after the one it was made in.
    public class AsyncOperation
    {
        private static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();
        private readonly int m_Frame;

        internal AsyncOperation()
        {
            m_Frame = Time.frameCount;
            s_Pending.Add(this);
        }

        public bool isDone { get; private set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; internal set; } = true;

        internal virtual void Finish()
        {
        }

        internal static void EndOfFrame()
        {
            foreach (AsyncOperation op in s_Pending.ToArray())
            {
                if (op.m_Frame < Time.frameCount)
                {
                    s_Pending.Remove(op);
                    op.Finish();
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        private readonly string m_Path;
        private readonly Type m_Type;
        private Object m_Asset;

        internal ResourceRequest(string path, Type type)
        {
            m_Path = path;
            m_Type = type;
        }

        // The loaded asset once done (null if nothing matched).
        public Object asset => isDone ? m_Asset : null;

        internal override void Finish()
        {
            m_Asset = Resources.Load(m_Path, m_Type);
        }
    }
}
