// Stand-in for the game framework's event system: GameFramework.Event (BaseEventArgs,
// GameEventArgs, the event manager module) and UnityGameFramework.Runtime.EventComponent.
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Event;

namespace GameFramework
{
    public abstract class BaseEventArgs : GameFrameworkEventArgs
    {
        /// <summary>
        /// The event id handlers subscribe to.
        /// </summary>
        public abstract int Id { get; }
    }
}

namespace GameFramework.Event
{
    public abstract class GameEventArgs : BaseEventArgs
    {
    }

    public interface IEventManager
    {
        int EventCount { get; }

        int Count(int id);

        bool Check(int id, EventHandler<GameEventArgs> handler);

        void Subscribe(int id, EventHandler<GameEventArgs> handler);

        void Unsubscribe(int id, EventHandler<GameEventArgs> handler);

        void Fire(object sender, GameEventArgs e);

        void FireNow(object sender, GameEventArgs e);
    }

    /// <summary>
    /// Handlers per event id. Fire queues the event for the next update; FireNow dispatches at
    /// once. A dispatched event goes back to the reference pool.
    /// </summary>
    internal sealed class EventManager : GameFrameworkModule, IEventManager
    {
        private readonly Dictionary<int, List<EventHandler<GameEventArgs>>> m_Handlers = new Dictionary<int, List<EventHandler<GameEventArgs>>>();
        private readonly Queue<(object Sender, GameEventArgs Args)> m_Events = new Queue<(object, GameEventArgs)>();

        internal override int Priority => 7;

        public int EventCount
        {
            get
            {
                lock (m_Events)
                {
                    return m_Events.Count;
                }
            }
        }

        public int Count(int id)
        {
            return m_Handlers.TryGetValue(id, out List<EventHandler<GameEventArgs>> list) ? list.Count : 0;
        }

        public bool Check(int id, EventHandler<GameEventArgs> handler)
        {
            return m_Handlers.TryGetValue(id, out List<EventHandler<GameEventArgs>> list) && list.Contains(handler);
        }

        public void Subscribe(int id, EventHandler<GameEventArgs> handler)
        {
            if (handler == null)
            {
                throw new GameFrameworkException("Event handler is invalid.");
            }

            if (!m_Handlers.TryGetValue(id, out List<EventHandler<GameEventArgs>> list))
            {
                list = new List<EventHandler<GameEventArgs>>();
                m_Handlers.Add(id, list);
            }

            if (list.Contains(handler))
            {
                UnityGameFramework.Runtime.Log.Error("Event '{0}' handler is duplicate.", id);
                return;
            }

            list.Add(handler);
        }

        public void Unsubscribe(int id, EventHandler<GameEventArgs> handler)
        {
            if (handler == null)
            {
                throw new GameFrameworkException("Event handler is invalid.");
            }

            if (m_Handlers.TryGetValue(id, out List<EventHandler<GameEventArgs>> list))
            {
                list.Remove(handler);
            }
        }

        public void Fire(object sender, GameEventArgs e)
        {
            if (e == null)
            {
                throw new GameFrameworkException("Event is invalid.");
            }

            lock (m_Events)
            {
                m_Events.Enqueue((sender, e));
            }
        }

        public void FireNow(object sender, GameEventArgs e)
        {
            if (e == null)
            {
                throw new GameFrameworkException("Event is invalid.");
            }

            HandleEvent(sender, e);
        }

        internal override void Update(float elapseSeconds, float realElapseSeconds)
        {
            // Events fired by handlers during this loop are dispatched in the same update.
            while (true)
            {
                (object Sender, GameEventArgs Args) item;
                lock (m_Events)
                {
                    if (m_Events.Count == 0)
                    {
                        break;
                    }

                    item = m_Events.Dequeue();
                }

                HandleEvent(item.Sender, item.Args);
            }
        }

        internal override void Shutdown()
        {
            lock (m_Events)
            {
                m_Events.Clear();
            }

            m_Handlers.Clear();
        }

        private void HandleEvent(object sender, GameEventArgs e)
        {
            if (m_Handlers.TryGetValue(e.Id, out List<EventHandler<GameEventArgs>> list) && list.Count > 0)
            {
                foreach (EventHandler<GameEventArgs> handler in list.ToArray())
                {
                    handler(sender, e);
                }
            }

            ReferencePool.Release(e);
        }
    }
}

namespace UnityGameFramework.Runtime
{
    [UnityEngine.DisallowMultipleComponent]
    public sealed class EventComponent : GameFrameworkComponent
    {
        private IEventManager m_EventManager = null;

        public int EventCount => m_EventManager.EventCount;

        protected override void Awake()
        {
            base.Awake();
            m_EventManager = GameFrameworkEntry.GetModule<IEventManager>();
        }

        public int Count(int id)
        {
            return m_EventManager.Count(id);
        }

        public bool Check(int id, EventHandler<GameEventArgs> handler)
        {
            return m_EventManager.Check(id, handler);
        }

        public void Subscribe(int id, EventHandler<GameEventArgs> handler)
        {
            m_EventManager.Subscribe(id, handler);
        }

        public void Unsubscribe(int id, EventHandler<GameEventArgs> handler)
        {
            m_EventManager.Unsubscribe(id, handler);
        }

        /// <summary>
        /// Queued; the handlers run in the event manager's next update.
        /// </summary>
        public void Fire(object sender, GameEventArgs e)
        {
            m_EventManager.Fire(sender, e);
        }

        public void FireNow(object sender, GameEventArgs e)
        {
            m_EventManager.FireNow(sender, e);
        }
    }
}
