// Stand-in for the game framework's finite state machines: GameFramework.Fsm (IFsm, FsmState,
// the FSM manager module) and UnityGameFramework.Runtime.FsmComponent.
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Fsm;

namespace GameFramework.Fsm
{
    public interface IFsm<T> where T : class
    {
        string Name { get; }

        T Owner { get; }

        int FsmStateCount { get; }

        bool IsRunning { get; }

        FsmState<T> CurrentState { get; }

        float CurrentStateTime { get; }

        void Start<TState>() where TState : FsmState<T>;

        void Start(Type stateType);

        bool HasState(Type stateType);

        TState GetState<TState>() where TState : FsmState<T>;

        FsmState<T> GetState(Type stateType);
    }

    /// <summary>
    /// A state: OnInit once when the FSM is made, OnEnter/OnUpdate/OnLeave while it runs,
    /// OnDestroy when the FSM goes.
    /// </summary>
    public abstract class FsmState<T> where T : class
    {
        protected virtual void OnInit(IFsm<T> fsm)
        {
        }

        protected virtual void OnEnter(IFsm<T> fsm)
        {
        }

        protected virtual void OnUpdate(IFsm<T> fsm, float elapseSeconds, float realElapseSeconds)
        {
        }

        protected virtual void OnLeave(IFsm<T> fsm, bool isShutdown)
        {
        }

        protected virtual void OnDestroy(IFsm<T> fsm)
        {
        }

        protected void ChangeState<TState>(IFsm<T> fsm) where TState : FsmState<T>
        {
            ChangeState(fsm, typeof(TState));
        }

        protected void ChangeState(IFsm<T> fsm, Type stateType)
        {
            Fsm<T> realFsm = fsm as Fsm<T>;
            if (realFsm == null)
            {
                throw new GameFrameworkException("FSM is invalid.");
            }

            realFsm.ChangeState(stateType);
        }

        internal void CallInit(IFsm<T> fsm) => OnInit(fsm);

        internal void CallEnter(IFsm<T> fsm) => OnEnter(fsm);

        internal void CallUpdate(IFsm<T> fsm, float elapseSeconds, float realElapseSeconds) => OnUpdate(fsm, elapseSeconds, realElapseSeconds);

        internal void CallLeave(IFsm<T> fsm, bool isShutdown) => OnLeave(fsm, isShutdown);

        internal void CallDestroy(IFsm<T> fsm) => OnDestroy(fsm);
    }

    internal abstract class FsmBase
    {
        public abstract string Name { get; }

        public abstract Type OwnerType { get; }

        internal abstract void Update(float elapseSeconds, float realElapseSeconds);

        internal abstract void Shutdown();
    }

    internal sealed class Fsm<T> : FsmBase, IFsm<T> where T : class
    {
        private readonly string m_Name;
        private readonly T m_Owner;
        private readonly Dictionary<Type, FsmState<T>> m_States = new Dictionary<Type, FsmState<T>>();
        private FsmState<T> m_CurrentState;
        private float m_CurrentStateTime;

        public Fsm(string name, T owner, FsmState<T>[] states)
        {
            if (owner == null)
            {
                throw new GameFrameworkException("FSM owner is invalid.");
            }

            if (states == null || states.Length < 1)
            {
                throw new GameFrameworkException("FSM states is invalid.");
            }

            m_Name = name ?? string.Empty;
            m_Owner = owner;
            foreach (FsmState<T> state in states)
            {
                if (state == null)
                {
                    throw new GameFrameworkException("FSM states is invalid.");
                }

                if (m_States.ContainsKey(state.GetType()))
                {
                    throw new GameFrameworkException(Utility.Text.Format("FSM '{0}' state '{1}' is already exist.", m_Name, state.GetType().FullName));
                }

                m_States.Add(state.GetType(), state);
            }

            foreach (FsmState<T> state in states)
            {
                state.CallInit(this);
            }
        }

        public override string Name => m_Name;

        public override Type OwnerType => typeof(T);

        public T Owner => m_Owner;

        public int FsmStateCount => m_States.Count;

        public bool IsRunning => m_CurrentState != null;

        public FsmState<T> CurrentState => m_CurrentState;

        public float CurrentStateTime => m_CurrentStateTime;

        public void Start<TState>() where TState : FsmState<T>
        {
            Start(typeof(TState));
        }

        public void Start(Type stateType)
        {
            if (IsRunning)
            {
                throw new GameFrameworkException("FSM is running, can not start again.");
            }

            FsmState<T> state = GetState(stateType);
            if (state == null)
            {
                throw new GameFrameworkException(Utility.Text.Format("FSM '{0}' can not start state '{1}' which is not exist.", m_Name, stateType?.FullName));
            }

            m_CurrentStateTime = 0f;
            m_CurrentState = state;
            m_CurrentState.CallEnter(this);
        }

        public bool HasState(Type stateType)
        {
            return stateType != null && m_States.ContainsKey(stateType);
        }

        public TState GetState<TState>() where TState : FsmState<T>
        {
            return (TState)GetState(typeof(TState));
        }

        public FsmState<T> GetState(Type stateType)
        {
            return stateType != null && m_States.TryGetValue(stateType, out FsmState<T> state) ? state : null;
        }

        internal void ChangeState(Type stateType)
        {
            if (m_CurrentState == null)
            {
                throw new GameFrameworkException("Current state is invalid.");
            }

            FsmState<T> state = GetState(stateType);
            if (state == null)
            {
                throw new GameFrameworkException(Utility.Text.Format("FSM '{0}' can not change state to '{1}' which is not exist.", m_Name, stateType?.FullName));
            }

            m_CurrentState.CallLeave(this, false);
            m_CurrentStateTime = 0f;
            m_CurrentState = state;
            m_CurrentState.CallEnter(this);
        }

        internal override void Update(float elapseSeconds, float realElapseSeconds)
        {
            if (m_CurrentState == null)
            {
                return;
            }

            m_CurrentStateTime += elapseSeconds;
            m_CurrentState.CallUpdate(this, elapseSeconds, realElapseSeconds);
        }

        internal override void Shutdown()
        {
            if (m_CurrentState != null)
            {
                m_CurrentState.CallLeave(this, true);
                m_CurrentState = null;
            }

            foreach (FsmState<T> state in m_States.Values)
            {
                state.CallDestroy(this);
            }

            m_States.Clear();
        }
    }

    public interface IFsmManager
    {
        int Count { get; }

        bool HasFsm<T>(string name) where T : class;

        IFsm<T> GetFsm<T>(string name) where T : class;

        IFsm<T> CreateFsm<T>(string name, T owner, params FsmState<T>[] states) where T : class;

        bool DestroyFsm<T>(string name) where T : class;
    }

    /// <summary>
    /// Keeps the FSMs by owner type and name, and updates every running one each frame.
    /// </summary>
    internal sealed class FsmManager : GameFrameworkModule, IFsmManager
    {
        private readonly List<FsmBase> m_Fsms = new List<FsmBase>();

        internal override int Priority => 1;

        public int Count => m_Fsms.Count;

        public bool HasFsm<T>(string name) where T : class
        {
            return Find(typeof(T), name) != null;
        }

        public IFsm<T> GetFsm<T>(string name) where T : class
        {
            return Find(typeof(T), name) as IFsm<T>;
        }

        public IFsm<T> CreateFsm<T>(string name, T owner, params FsmState<T>[] states) where T : class
        {
            if (HasFsm<T>(name))
            {
                throw new GameFrameworkException(Utility.Text.Format("Already exist FSM '{0}.{1}'.", typeof(T).FullName, name));
            }

            Fsm<T> fsm = new Fsm<T>(name, owner, states);
            m_Fsms.Add(fsm);
            return fsm;
        }

        public bool DestroyFsm<T>(string name) where T : class
        {
            FsmBase fsm = Find(typeof(T), name);
            if (fsm == null)
            {
                return false;
            }

            fsm.Shutdown();
            m_Fsms.Remove(fsm);
            return true;
        }

        internal override void Update(float elapseSeconds, float realElapseSeconds)
        {
            foreach (FsmBase fsm in m_Fsms.ToArray())
            {
                fsm.Update(elapseSeconds, realElapseSeconds);
            }
        }

        internal override void Shutdown()
        {
            foreach (FsmBase fsm in m_Fsms.ToArray())
            {
                fsm.Shutdown();
            }

            m_Fsms.Clear();
        }

        private FsmBase Find(Type ownerType, string name)
        {
            name = name ?? string.Empty;
            return m_Fsms.Find(f => f.OwnerType == ownerType && f.Name == name);
        }
    }
}

namespace UnityGameFramework.Runtime
{
    [UnityEngine.DisallowMultipleComponent]
    public sealed class FsmComponent : GameFrameworkComponent
    {
        private IFsmManager m_FsmManager = null;

        public int Count => m_FsmManager.Count;

        protected override void Awake()
        {
            base.Awake();
            m_FsmManager = GameFrameworkEntry.GetModule<IFsmManager>();
        }

        public IFsm<T> CreateFsm<T>(string name, T owner, params FsmState<T>[] states) where T : class
        {
            return m_FsmManager.CreateFsm(name, owner, states);
        }

        public IFsm<T> GetFsm<T>(string name) where T : class
        {
            return m_FsmManager.GetFsm<T>(name);
        }

        public bool DestroyFsm<T>(string name) where T : class
        {
            return m_FsmManager.DestroyFsm<T>(name);
        }
    }
}
