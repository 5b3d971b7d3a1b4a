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
        private static readonly List<Exception> s_Exceptions = new List<Exception>();
        private static bool s_InFrame;

        /// <summary>Per-frame work of the stand-ins (tweens, Rx intervals, fingers), after Update and before LateUpdate.</summary>
        public static event Action FrameWork;

        /// <summary>The Resources folder (default: "Resources" beside the assembly).</summary>
        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Scene name -> plain scene file path, for SceneManager.LoadScene(Async).</summary>
        public static Dictionary<string, string> Scenes { get; } = new Dictionary<string, string>();

        /// <summary>Exceptions thrown by messages and FrameWork handlers (logged, as Unity does, and kept here).</summary>
        public static IReadOnlyList<Exception> Exceptions => s_Exceptions;

        public static void ClearExceptions() => s_Exceptions.Clear();

        /// <summary>Work still waiting for frames: pending Destroys and unfinished loads.</summary>
        public static int Pending => s_Destroys.Count + AsyncOperation.PendingCount;

        public static bool HasQuit { get; private set; }

        /// <summary>Runs frames until nothing is pending (or maxFrames have run); true when settled.</summary>
        public static bool Settle(int maxFrames = 600, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames && Pending > 0; i++)
            {
                Frame(deltaTime);
            }
            return Pending == 0;
        }

        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            if (deltaTime <= 0f)
            {
                throw new ArgumentOutOfRangeException(nameof(deltaTime));
            }
            int frames = Math.Max(1, (int)Math.Round(seconds / deltaTime));
            for (int i = 0; i < frames; i++)
            {
                Frame(deltaTime);
            }
        }

        public static void Frame(float deltaTime = 1f / 60f)
        {
            if (s_InFrame)
            {
                throw new InvalidOperationException("Engine.Frame was called from inside a frame.");
            }
            s_InFrame = true;
            try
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

                Action work = FrameWork;
                if (work != null)
                {
                    foreach (Action a in work.GetInvocationList())
                    {
                        try
                        {
                            a();
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }

                SendToStarted(snapshot, "LateUpdate");
                SendToStarted(snapshot, "FixedUpdate");
                AsyncOperation.EndOfFrame();
                ProcessDestroys();
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
                s_GameObjects.RemoveAll(g => g.m_Destroyed);
            }
            finally
            {
                s_InFrame = false;
            }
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

        /// <summary>Sends OnApplicationPause(paused) to every live behaviour.</summary>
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

        /// <summary>Exit code asked for by Application.Quit (0 when not asked).</summary>
        public static int ExitCode { get; private set; }

        /// <summary>Sends OnApplicationQuit to every live behaviour.</summary>
        public static void Quit() => Quit(0);

        internal static void Quit(int exitCode)
        {
            HasQuit = true;
            ExitCode = exitCode;
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Destroyed && b.m_Awoken && b.m_GameObject.IsLive)
                {
                    Lifecycle.Send(b, "OnApplicationQuit");
                }
            }
        }

        internal static void RecordException(Exception e) => s_Exceptions.Add(e);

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

        /// <summary>Scene objects (GameObjects or components) of a type, in creation order.</summary>
        internal static IEnumerable<Object> FindLive(Type type, bool includeInactive)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c) &&
                        (includeInactive || !(c is Behaviour b) || b.m_Enabled))
                    {
                        yield return c;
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
            else
            {
                obj.m_Destroyed = true;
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
