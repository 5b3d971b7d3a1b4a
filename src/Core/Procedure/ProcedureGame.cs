/*
 * Runs the main gameplay loop. On enter it opens the main UI, listens for entity-shown events, and
 * caches the first hall room, the building save data and the content config. Each update spawns a
 * customer about every two seconds while the hall queue has room. Every 0.2 seconds it also makes
 * sure each unlocked worker has an entity. _genWorkerCount counts worker spawns that have been
 * requested but not yet shown; the worker check is skipped while it is nonzero, which stops the
 * same worker from being requested twice while its entity loads.
 */
using Core.Base;
using Core.Definition.Constant;
using DG.Tweening;
using GameFramework.Fsm;
using GameFramework.Procedure;
using GameMain.Config;
using GameMain.Entities;
using GameMain.GameObjects;
using GameMain.Managers;
using GameMain.Save;
using MyEnum;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Core.Procedure
{
    public class ProcedureGame : ProcedureBase
    {
        private float _timer = 0f;

        /// <summary>
        /// (N秒)检查生成新的员工
        /// </summary>
        private float _checkWorkerTimer = 0f;

        /// <summary>
        /// 生成员工的数量
        /// </summary>
        private int _genWorkerCount = 0;

        /// <summary>
        /// Element 0 of the hall list, so GetRoom must return at least one hall room when this
        /// procedure is entered.
        /// </summary>
        private Room _hallRoom;

        private BuildingSaveData _save;
        private ContentConfigData _config;

        protected override void OnEnter(IFsm<IProcedureManager> procedureOwner)
        {
            base.OnEnter(procedureOwner);

            // 打开主界面
            MyGameEntry.UI.OpenUIForm(Constant.UI.UIView_MainUI, false);

            // 监听生成Entity的事件
            MyGameEntry.Event.Subscribe(
                UnityGameFramework.Runtime.ShowEntitySuccessEventArgs.EventId, OnShowEntitySuccessEvent);

            // 获取前厅的配置数据
            _hallRoom = SystemManager.GetSystem<BuildSystem>().GetRoom(EnumRoom.Hall)[0];

            _save = MyGameEntry.Save.GetSaveData<BuildingSaveData>();
            _config = MyGameEntry.ConfigData.GetConfigData<ContentConfigData>();
        }

        /// <summary>
        /// 生成Entity后，生成完毕
        /// </summary>
        private void OnShowEntitySuccessEvent(object sender, GameFramework.Event.GameEventArgs e)
        {
            UnityGameFramework.Runtime.ShowEntitySuccessEventArgs ne =
                (UnityGameFramework.Runtime.ShowEntitySuccessEventArgs)e;

            if (ne.EntityLogicType == typeof(EntityWorker))
            {
                // Each shown worker settles one pending request; when the count returns to 0, the
                // worker check in OnUpdate can run again.
                _genWorkerCount--;
                EntityUtils.AddWorker(ne.Entity);
            }
        }

        protected override void OnUpdate(IFsm<IProcedureManager> procedureOwner, float elapseSeconds,
            float realElapseSeconds)
        {
            base.OnUpdate(procedureOwner, elapseSeconds, realElapseSeconds);

            _timer += elapseSeconds;
            if (_timer > 2f)
            {
                // Reset to 0 rather than reduced by 2, so any overshoot is dropped: 1.99 + 0.05 =
                // 2.04 spawns a customer and restarts from 0, not from 0.04.
                _timer = 0f;
                if (_hallRoom.Queue.IsQueueFull() == false)
                {
                    EntityUtils.GenEntity(EnumEntity.Customer, null);
                }
            }

            // 生成已解锁的员工
            _checkWorkerTimer += elapseSeconds;
            if (_checkWorkerTimer > 0.2f && _genWorkerCount == 0)
            {
                _checkWorkerTimer = 0f;
                foreach (var workerId in _save.UnLockWorkerId)
                {
                    EntityWorker entity = EntityUtils.GetWorkerEntity(workerId);
                    // 已经存在则更新信息
                    if (entity != null)
                    {
                        entity.UpdateInfo(workerId);
                    }
                    else
                    {
                        // Every unlocked id must have a config entry, and its customField must
                        // parse as an integer worker type, or this throws.
                        ContentConfig config = _config.ContentConfigDict[workerId];
                        EntityWorker.GenWorkerInfo info = new EntityWorker.GenWorkerInfo
                        {
                            contentId = workerId,
                            areaID = _config.GetAreaID(workerId), //正常用已解锁地块的id
                            level = config.level,
                            workerType = (EnumWorker)int.Parse(config.customField)
                        };
                        EntityUtils.GenEntity(EnumEntity.Worker, info);
                        // With two missing workers the count becomes 2, and no new check starts
                        // until both show events have arrived.
                        _genWorkerCount++;
                    }
                }
            }
        }
    }
}
