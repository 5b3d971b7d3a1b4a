// Stand-in for the game framework's procedures: GameFramework.Procedure (ProcedureBase,
// the procedure manager module over an FSM) and UnityGameFramework.Runtime.ProcedureComponent.
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Fsm;
using GameFramework.Procedure;
using UnityEngine;

namespace GameFramework.Procedure
{
    public abstract class ProcedureBase : FsmState<IProcedureManager>
    {
    }

    public interface IProcedureManager
    {
        ProcedureBase CurrentProcedure { get; }

        float CurrentProcedureTime { get; }

        void Initialize(IFsmManager fsmManager, params ProcedureBase[] procedures);

        void StartProcedure<T>() where T : ProcedureBase;

        void StartProcedure(Type procedureType);

        bool HasProcedure(Type procedureType);

        ProcedureBase GetProcedure(Type procedureType);
    }

    /// <summary>
    /// The procedures are the states of one FSM owned by this manager; the FSM manager updates it.
    /// </summary>
    internal sealed class ProcedureManager : GameFrameworkModule, IProcedureManager
    {
        private IFsmManager m_FsmManager;
        private IFsm<IProcedureManager> m_ProcedureFsm;

        internal override int Priority => -2;

        public ProcedureBase CurrentProcedure => (ProcedureBase)GetFsm().CurrentState;

        public float CurrentProcedureTime => GetFsm().CurrentStateTime;

        public void Initialize(IFsmManager fsmManager, params ProcedureBase[] procedures)
        {
            if (fsmManager == null)
            {
                throw new GameFrameworkException("FSM manager is invalid.");
            }

            m_FsmManager = fsmManager;
            m_ProcedureFsm = m_FsmManager.CreateFsm<IProcedureManager>(string.Empty, this, procedures);
        }

        public void StartProcedure<T>() where T : ProcedureBase
        {
            StartProcedure(typeof(T));
        }

        public void StartProcedure(Type procedureType)
        {
            GetFsm().Start(procedureType);
        }

        public bool HasProcedure(Type procedureType)
        {
            return GetFsm().HasState(procedureType);
        }

        public ProcedureBase GetProcedure(Type procedureType)
        {
            return (ProcedureBase)GetFsm().GetState(procedureType);
        }

        internal override void Update(float elapseSeconds, float realElapseSeconds)
        {
        }

        internal override void Shutdown()
        {
            if (m_FsmManager != null && m_ProcedureFsm != null)
            {
                m_FsmManager.DestroyFsm<IProcedureManager>(m_ProcedureFsm.Name);
            }

            m_ProcedureFsm = null;
            m_FsmManager = null;
        }

        private IFsm<IProcedureManager> GetFsm()
        {
            if (m_ProcedureFsm == null)
            {
                throw new GameFrameworkException("You must initialize procedure first.");
            }

            return m_ProcedureFsm;
        }
    }
}

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// The procedure list and the entrance are set as a Unity scene sets them. Start creates the
    /// procedures; the entrance starts one frame later, after every launcher behaviour's Start.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class ProcedureComponent : GameFrameworkComponent
    {
        [SerializeField]
        private string[] m_AvailableProcedureTypeNames = null;

        [SerializeField]
        private string m_EntranceProcedureTypeName = null;

        private IProcedureManager m_ProcedureManager = null;
        private ProcedureBase m_EntranceProcedure = null;
        private int m_UpdatesBeforeEntrance = -1;

        public ProcedureBase CurrentProcedure => m_ProcedureManager.CurrentProcedure;

        public float CurrentProcedureTime => m_ProcedureManager.CurrentProcedureTime;

        protected override void Awake()
        {
            base.Awake();
            m_ProcedureManager = GameFrameworkEntry.GetModule<IProcedureManager>();
        }

        private void Start()
        {
            List<ProcedureBase> procedures = new List<ProcedureBase>();
            foreach (string typeName in m_AvailableProcedureTypeNames ?? new string[0])
            {
                Type procedureType = TypeLookup.Find(typeName);
                if (procedureType == null || !typeof(ProcedureBase).IsAssignableFrom(procedureType))
                {
                    Log.Error("Can not find procedure type '{0}'.", typeName);
                    return;
                }

                ProcedureBase procedure = (ProcedureBase)Activator.CreateInstance(procedureType);
                procedures.Add(procedure);
                if (typeName == m_EntranceProcedureTypeName)
                {
                    m_EntranceProcedure = procedure;
                }
            }

            if (m_EntranceProcedure == null)
            {
                Log.Error("Entrance procedure is invalid.");
                return;
            }

            m_ProcedureManager.Initialize(GameFrameworkEntry.GetModule<IFsmManager>(), procedures.ToArray());
            m_UpdatesBeforeEntrance = 2;
        }

        private void Update()
        {
            if (m_UpdatesBeforeEntrance > 0 && --m_UpdatesBeforeEntrance == 0)
            {
                m_ProcedureManager.StartProcedure(m_EntranceProcedure.GetType());
            }
        }

        public bool HasProcedure<T>() where T : ProcedureBase
        {
            return m_ProcedureManager.HasProcedure(typeof(T));
        }

        public ProcedureBase GetProcedure<T>() where T : ProcedureBase
        {
            return m_ProcedureManager.GetProcedure(typeof(T));
        }
    }
}
