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

        void Initialize(IFsmManager fsmManager, params ProcedureBase[] procedures);

        void StartProcedure(Type procedureType);
    }

    /// <summary>
    /// The procedures are the states of one FSM owned by this manager; the FSM manager updates it.
    /// </summary>
    internal sealed class ProcedureManager : GameFrameworkModule, IProcedureManager
    {
        private IFsm<IProcedureManager> m_ProcedureFsm;

        public ProcedureBase CurrentProcedure => (ProcedureBase)m_ProcedureFsm.CurrentState;

        public void Initialize(IFsmManager fsmManager, params ProcedureBase[] procedures)
        {
            m_ProcedureFsm = fsmManager.CreateFsm<IProcedureManager>(procedures);
        }

        public void StartProcedure(Type procedureType)
        {
            m_ProcedureFsm.Start(procedureType);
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
        private int m_UpdatesBeforeEntrance = -1;

        public ProcedureBase CurrentProcedure => m_ProcedureManager.CurrentProcedure;

        protected override void Awake()
        {
            base.Awake();
            m_ProcedureManager = GameFrameworkEntry.GetModule<IProcedureManager>();
        }

        private void Start()
        {
            List<ProcedureBase> procedures = new List<ProcedureBase>();
            foreach (string typeName in m_AvailableProcedureTypeNames)
            {
                procedures.Add((ProcedureBase)Activator.CreateInstance(Type.GetType(typeName)));
            }

            m_ProcedureManager.Initialize(GameFrameworkEntry.GetModule<IFsmManager>(), procedures.ToArray());
            m_UpdatesBeforeEntrance = 2;
        }

        private void Update()
        {
            if (m_UpdatesBeforeEntrance > 0 && --m_UpdatesBeforeEntrance == 0)
            {
                m_ProcedureManager.StartProcedure(Type.GetType(m_EntranceProcedureTypeName));
            }
        }
    }
}
