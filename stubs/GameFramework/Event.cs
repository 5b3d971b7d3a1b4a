// Stand-in for the game framework's event system: GameFramework.Event (GameEventArgs,
// the event manager module) and UnityGameFramework.Runtime.EventComponent.
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Event;

namespace GameFramework.Event
{
    public abstract class GameEventArgs : GameFrameworkEventArgs
    {
        /// <summary>
        /// The event id handlers subscribe to.
        /// </summary>
        public abstract int Id { get; }
    }

    public interface IEventManager
    {
        void Subscribe(int id, EventHandler<GameEventArgs> handler);

        void Unsubscribe(int id, EventHandler<GameEventArgs> handler);

        void Fire(object sender, GameEventArgs e);
    }

    /// <summary>
    /// Handlers per event id. Fire queues the event for the next update; a dispatched event goes
    /// back to the reference pool.
    /// </summary>
    internal sealed class EventManager : GameFrameworkModule, IEventManager
    {
        private readonly Dictionary<int, List<EventHandler<GameEventArgs>>> m_Handlers = new Dictionary<int, List<EventHandler<GameEventArgs>>>();
        private readonly Queue<(object Sender, GameEventArgs Args)> m_Events = new Queue<(object, GameEventArgs)>();

        internal override int Priority => 7;

        public void Subscribe(int id, EventHandler<GameEventArgs> handler)
        {
            if (!m_Handlers.TryGetValue(id, out List<EventHandler<GameEventArgs>> list))
            {
                list = new List<EventHandler<GameEventArgs>>();
                m_Handlers.Add(id, list);
            }

            list.Add(handler);
        }

        public void Unsubscribe(int id, EventHandler<GameEventArgs> handler)
        {
            if (m_Handlers.TryGetValue(id, out List<EventHandler<GameEventArgs>> list))
            {
                list.Remove(handler);
            }
        }

        public void Fire(object sender, GameEventArgs e)
        {
            m_Events.Enqueue((sender, e));
        }

        /// <summary>
        /// Events fired by handlers during this loop are dispatched in the same update.
        /// </summary>
        internal override void Update(float elapseSeconds, float realElapseSeconds)
        {
            while (m_Events.Count > 0)
            {
                (object sender, GameEventArgs e) = m_Events.Dequeue();
                if (m_Handlers.TryGetValue(e.Id, out List<EventHandler<GameEventArgs>> list))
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
}

namespace UnityGameFramework.Runtime
{
    [UnityEngine.DisallowMultipleComponent]
    public sealed class EventComponent : GameFrameworkComponent
    {
        private IEventManager m_EventManager = null;

        protected override void Awake()
        {
            base.Awake();
            m_EventManager = GameFrameworkEntry.GetModule<IEventManager>();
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
    }
}
