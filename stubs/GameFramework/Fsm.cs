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
        FsmState<T> CurrentState { get; }

        void Start(Type stateType);
    }

    /// <summary>
    /// A state: OnEnter when the FSM enters it, OnUpdate every frame while current.
    /// </summary>
    public abstract class FsmState<T> where T : class
    {
        protected virtual void OnEnter(IFsm<T> fsm)
        {
        }

        protected virtual void OnUpdate(IFsm<T> fsm, float elapseSeconds, float realElapseSeconds)
        {
        }

        protected void ChangeState<TState>(IFsm<T> fsm) where TState : FsmState<T>
        {
            ((Fsm<T>)fsm).Start(typeof(TState));
        }

        internal void CallEnter(IFsm<T> fsm) => OnEnter(fsm);

        internal void CallUpdate(IFsm<T> fsm, float elapseSeconds, float realElapseSeconds) => OnUpdate(fsm, elapseSeconds, realElapseSeconds);
    }

    internal abstract class FsmBase
    {
        internal abstract void Update(float elapseSeconds, float realElapseSeconds);
    }

    internal sealed class Fsm<T> : FsmBase, IFsm<T> where T : class
    {
        private readonly Dictionary<Type, FsmState<T>> m_States = new Dictionary<Type, FsmState<T>>();

        public Fsm(FsmState<T>[] states)
        {
            foreach (FsmState<T> state in states)
            {
                m_States.Add(state.GetType(), state);
            }
        }

        public FsmState<T> CurrentState { get; private set; }

        /// <summary>
        /// Enters the state (also how a state changes to the next).
        /// </summary>
        public void Start(Type stateType)
        {
            // Starting again while running just switches state here, with no leave step for the
            // old state; in GameFramework, Start on a running FSM throws, and ChangeState runs the
            // old state's OnLeave first.
            CurrentState = m_States[stateType];
            CurrentState.CallEnter(this);
        }

        internal override void Update(float elapseSeconds, float realElapseSeconds)
        {
            CurrentState?.CallUpdate(this, elapseSeconds, realElapseSeconds);
        }
    }

    public interface IFsmManager
    {
        /// <summary>
        /// No owner or name is taken here, unlike GameFramework's CreateFsm.
        /// </summary>
        IFsm<T> CreateFsm<T>(params FsmState<T>[] states) where T : class;
    }

    /// <summary>
    /// Keeps the FSMs and updates every running one each frame.
    /// </summary>
    internal sealed class FsmManager : GameFrameworkModule, IFsmManager
    {
        private readonly List<FsmBase> m_Fsms = new List<FsmBase>();

        internal override int Priority => 1;

        public IFsm<T> CreateFsm<T>(params FsmState<T>[] states) where T : class
        {
            Fsm<T> fsm = new Fsm<T>(states);
            m_Fsms.Add(fsm);
            return fsm;
        }

        internal override void Update(float elapseSeconds, float realElapseSeconds)
        {
            foreach (FsmBase fsm in m_Fsms.ToArray())
            {
                fsm.Update(elapseSeconds, realElapseSeconds);
            }
        }
    }
}

namespace UnityGameFramework.Runtime
{
    [UnityEngine.DisallowMultipleComponent]
    public sealed class FsmComponent : GameFrameworkComponent
    {
    }
}
