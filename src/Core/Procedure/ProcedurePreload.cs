/*
 * Loads the configs, then the save, then moves on. Entering starts loading all config data; each
 * update starts the save load once the configs are done, and switches to ProcedureChangeScene once
 * the save reports loaded.
 */
using GameFramework.Fsm;
using GameFramework.Procedure;
using UnityGameFramework.Runtime;
using Core.Base;

namespace Core.Procedure
{
    public class ProcedurePreload : ProcedureBase
    {
        protected override void OnEnter(IFsm<IProcedureManager> procedureOwner)
        {
            base.OnEnter(procedureOwner);
            MyGameEntry.ConfigData.PreLoadAllConfig();
        }

        protected override void OnUpdate(IFsm<IProcedureManager> procedureOwner, float elapseSeconds,
            float realElapseSeconds)
        {
            base.OnUpdate(procedureOwner, elapseSeconds, realElapseSeconds);
            // The IsLoading check keeps LoadSave from being called again on later frames while a
            // load is still running.
            if (MyGameEntry.ConfigData.IsLoadDone() &&
                MyGameEntry.Save.IsLoaded == false &&
                MyGameEntry.Save.IsLoading == false)
            {
                MyGameEntry.Save.LoadSave();
            }

            if (MyGameEntry.Save.IsLoaded)
            {
                ChangeState<ProcedureChangeScene>(procedureOwner);
            }
        }
    }
}
