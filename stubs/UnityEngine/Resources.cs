// Stand-in for Unity's UnityEngine.Resources: loads by path (no extension) from Engine.ResourcesRoot —
// .prefab files as GameObject templates, text files as TextAsset, art files as blank assets named after them.
// A missing path gives null. Assets are loaded once and the same object is returned after.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> s_Assets = new Dictionary<(string, Type), Object>();

        private static readonly HashSet<string> s_TextExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".md", ".lua"
        };

        private static readonly HashSet<string> s_ImageExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif", ".exr", ".tif", ".tiff"
        };

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            foreach (string file in Candidates(path))
            {
                Object asset = LoadFile(file, type);
                if (asset != null)
                {
                    return asset;
                }
            }
            return null;
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));

        /// <summary>Done at the end of the next frame, carrying what Load gives.</summary>
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest(path, type);

        // Files whose name without extension matches the path's last part (case-insensitive, exact case first).
        private static IEnumerable<string> Candidates(string path)
        {
            string normalized = path.Replace('\\', '/').Trim('/');
            string dirPart = Path.GetDirectoryName(normalized) ?? string.Empty;
            string namePart = Path.GetFileName(normalized);
            string dir = FindDirectory(Engine.ResourcesRoot, dirPart);
            if (dir == null)
            {
                yield break;
            }
            List<string> matches = new List<string>();
            foreach (string file in Directory.EnumerateFiles(dir))
            {
                if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (string.Equals(Path.GetFileNameWithoutExtension(file), namePart, StringComparison.OrdinalIgnoreCase))
                {
                    matches.Add(file);
                }
            }
            matches.Sort((a, b) =>
            {
                bool ea = Path.GetFileNameWithoutExtension(a) == namePart;
                bool eb = Path.GetFileNameWithoutExtension(b) == namePart;
                return ea == eb ? string.CompareOrdinal(a, b) : (ea ? -1 : 1);
            });
            foreach (string m in matches)
            {
                yield return m;
            }
        }

        private static string FindDirectory(string root, string relative)
        {
            string dir = root;
            if (!Directory.Exists(dir))
            {
                return null;
            }
            foreach (string part in relative.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string exact = Path.Combine(dir, part);
                if (Directory.Exists(exact))
                {
                    dir = exact;
                    continue;
                }
                string found = null;
                foreach (string d in Directory.EnumerateDirectories(dir))
                {
                    if (string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase))
                    {
                        found = d;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                dir = found;
            }
            return dir;
        }

        private static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file);
            string name = Path.GetFileNameWithoutExtension(file);
            if (ext.Equals(".prefab", StringComparison.OrdinalIgnoreCase))
            {
                if (!(type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
                {
                    return null;
                }
                GameObject template = PlainAssetLoader.LoadPrefab(file);
                return typeof(Component).IsAssignableFrom(type) ? template.GetComponent(type) : template;
            }
            Type assetType;
            if (s_TextExtensions.Contains(ext))
            {
                assetType = typeof(TextAsset);
            }
            else if (s_ImageExtensions.Contains(ext))
            {
                assetType = type == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D);
            }
            else if (ext.Equals(".mat", StringComparison.OrdinalIgnoreCase))
            {
                assetType = typeof(Material);
            }
            else if (!type.IsAbstract && type != typeof(Object) && typeof(Object).IsAssignableFrom(type) &&
                !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject) && type != typeof(TextAsset))
            {
                // Any other art file (.fbx, .wav, .anim, ...) as a blank asset of the asked type.
                assetType = type;
            }
            else
            {
                return null;
            }
            if (!type.IsAssignableFrom(assetType))
            {
                return null;
            }
            string key = Path.GetFullPath(file);
            if (s_Assets.TryGetValue((key, assetType), out Object cached) && cached)
            {
                return cached;
            }
            Object asset;
            if (assetType == typeof(TextAsset))
            {
                asset = new TextAsset(File.ReadAllBytes(file), name);
            }
            else if (assetType == typeof(Sprite))
            {
                Texture2D tex = (Texture2D)LoadFile(file, typeof(Texture2D));
                asset = new Sprite { texture = tex };
            }
            else
            {
                asset = (Object)Activator.CreateInstance(assetType, true);
            }
            asset.RawName = name;
            s_Assets[(key, assetType)] = asset;
            return asset;
        }
    }

    /// <summary>Stand-in for Unity's AsyncOperation: done at the end of the frame after the one it was made in.</summary>
    public class AsyncOperation
    {
        private static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();
        private readonly int m_Frame;
        private bool m_AllowSceneActivation = true;

        internal AsyncOperation()
        {
            m_Frame = Time.frameCount;
            s_Pending.Add(this);
        }

        internal static int PendingCount => s_Pending.Count;

        public bool isDone { get; private set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation
        {
            get { return m_AllowSceneActivation; }
            set { m_AllowSceneActivation = value; }
        }

        // True when the operation may finish now (scene loads wait for activation).
        internal virtual bool Ready() => true;

        internal virtual void Finish()
        {
        }

        internal void SetAllowSceneActivationInternal(bool value) => m_AllowSceneActivation = value;

        internal static void EndOfFrame()
        {
            foreach (AsyncOperation op in s_Pending.ToArray())
            {
                if (op.m_Frame < Time.frameCount && op.Ready())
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

        /// <summary>The loaded asset once done (null if nothing matched).</summary>
        public Object asset => isDone ? m_Asset : null;

        internal override void Finish()
        {
            try
            {
                m_Asset = Resources.Load(m_Path, m_Type);
            }
            catch (Exception e)
            {
                // A malformed file fails this request (asset null), not the frame.
                Debug.LogException(e);
            }
        }
    }
}
