/*
 * Procedure state that starts loading the scene named GameScene on entry, then switches the
 * procedure machine to ProcedureGame once the scene manager reports that scene as loaded.
 */
using GameFramework.Fsm;
using GameFramework.Procedure;
using Core.Base;

namespace Core.Procedure
{
    public class ProcedureChangeScene : ProcedureBase
    {
        protected override void OnEnter(IFsm<IProcedureManager> procedureOwner)
        {
            base.OnEnter(procedureOwner);
            MyGameEntry.Scene.LoadScene("GameScene");
        }

        protected override void OnUpdate(IFsm<IProcedureManager> procedureOwner, float elapseSeconds,float realElapseSeconds)
        {
            base.OnUpdate(procedureOwner, elapseSeconds, realElapseSeconds);

            // This is polled on every update, so the switch happens on the first frame after
            // loading finishes.
            if (MyGameEntry.Scene.SceneIsLoaded("GameScene"))
            {
                ChangeState<ProcedureGame>(procedureOwner);
            }
        }
    }
}
