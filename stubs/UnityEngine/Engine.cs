// Host side of the UnityEngine stand-in (not a Unity type): the frame loop that Unity's player runs —
// Awake on add, Start before the first Update, Update, the stand-ins' per-frame work, LateUpdate,
// FixedUpdate, pending Destroys — plus the registries of live objects.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<(Object obj, float time)> s_Destroys = new List<(Object, float)>();

        // Per-frame work of the stand-ins (tweens, Rx intervals, fingers), after Update and before LateUpdate.
        public static event Action FrameWork;

        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Scene name -> plain scene file path, for SceneManager.LoadScene.
        public static Dictionary<string, string> Scenes { get; } = new Dictionary<string, string>();

        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / deltaTime));
            for (int i = 0; i < frames; i++)
            {
                Frame(deltaTime);
            }
        }

        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            SceneManager.ProcessLoads();

            MonoBehaviour[] snapshot = s_Behaviours.ToArray();
            foreach (MonoBehaviour b in snapshot)
            {
                if (!b.m_Started && Runs(b))
                {
                    b.m_Started = true;
                    Lifecycle.Send(b, "Start");
                }
            }
            SendToStarted(snapshot, "Update");

            FrameWork?.Invoke();

            SendToStarted(snapshot, "LateUpdate");
            // FixedUpdate runs here exactly once per frame, after LateUpdate, for each started
            // script. Unity instead calls it on a fixed timestep before Update, zero or more times
            // in a frame.
            SendToStarted(snapshot, "FixedUpdate");
            AsyncOperation.EndOfFrame();
            ProcessDestroys();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
        }

        private static bool Runs(MonoBehaviour b) => !b.m_Destroyed && b.m_Awoken && b.m_Enabled && b.m_GameObject.IsLive;

        private static void SendToStarted(MonoBehaviour[] snapshot, string message)
        {
            foreach (MonoBehaviour b in snapshot)
            {
                if (b.m_Started && Runs(b))
                {
                    Lifecycle.Send(b, message);
                }
            }
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Destroyed && b.m_Awoken && b.m_GameObject.IsLive)
                {
                    Lifecycle.Send(b, "OnApplicationPause", paused);
                }
            }
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Destroyed && b.m_Awoken && b.m_GameObject.IsLive)
                {
                    Lifecycle.Send(b, "OnApplicationQuit");
                }
            }
        }

        // ---- Registries ----

        internal static void RegisterGameObject(GameObject go)
        {
            if (!go.m_IsTemplate)
            {
                s_GameObjects.Add(go);
            }
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb && !c.m_GameObject.m_IsTemplate)
            {
                s_Behaviours.Add(mb);
            }
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (!go.m_Destroyed && !go.m_IsTemplate)
                {
                    yield return go;
                }
            }
        }

        // Enabled components of a type on active scene objects, in creation order.
        internal static IEnumerable<T> FindLive<T>() where T : Behaviour
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!c.m_Destroyed && c is T t && t.m_Enabled)
                    {
                        yield return t;
                    }
                }
            }
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            float when = delay > 0f ? Time.time + delay : float.NegativeInfinity;
            s_Destroys.Add((obj, when));
        }

        private static void ProcessDestroys()
        {
            for (int round = 0; round < 100; round++)
            {
                List<Object> due = new List<Object>();
                for (int i = s_Destroys.Count - 1; i >= 0; i--)
                {
                    if (s_Destroys[i].time <= Time.time || s_Destroys[i].obj.m_Destroyed)
                    {
                        due.Insert(0, s_Destroys[i].obj);
                        s_Destroys.RemoveAt(i);
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object o in due)
                {
                    DestroyNow(o);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Destroying the transform component of '" + t.RawName + "' is not allowed; destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && !b.m_Destroyed)
                {
                    Lifecycle.SendDisable(b);
                }
                if (c.m_Awoken && !c.m_GameObject.m_IsTemplate)
                {
                    Lifecycle.Send(c, "OnDestroy");
                }
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.IsLive)
            {
                Lifecycle.Deactivate(Lifecycle.CollectLive(go));
            }
            List<GameObject> all = new List<GameObject>();
            CollectAll(go, all);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c.m_Awoken && !c.m_Destroyed && !g.m_IsTemplate)
                    {
                        Lifecycle.Send(c, "OnDestroy");
                    }
                }
            }
            Transform tr = go.m_Transform;
            tr.m_Parent?.m_Children.Remove(tr);
            tr.m_Parent = null;
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroyed = true;
                }
                g.m_Destroyed = true;
            }
        }

        private static void CollectAll(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                CollectAll(child.m_GameObject, into);
            }
        }
    }
}
