/*
 * Common base for this game's entity logic; adds no members to EntityLogic.
 */
using Core.Base;
using UnityGameFramework.Runtime;

namespace GameMain.Entities
{
    public class EntityObjBase : EntityLogic
    {

    }
}
