/*
 * Static helpers shared by entities: a list of customers waiting to be served food, a list of
 * worker entities and a per-kind table used to spawn entities. GenEntity looks up the kind,
 * creates its entity group on first use and shows a new entity with the next serial id. HideEntity
 * hides an entity and also removes it from the worker list when it is a worker.
 */
using System;
using System.Collections.Generic;
using Core.Base;
using UnityGameFramework.Runtime;

namespace GameMain.Entities
{
    public static class EntityUtils
    {
        public const int CUSTOMER_MAX_COUNT = 100;
        private const string PATH_DOC = "Entities/";
        /// <summary>
        /// Duplicates are kept out by AddWaitingFoodCustomer.
        /// </summary>
        public static List<EntityCustomer> waitingFoodCustomer = new List<EntityCustomer>();
        private static readonly List<Entity> Workers = new List<Entity>();
        /// <summary>
        /// Filled by the static constructor with Customer and Worker; looking up any other kind
        /// throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<MyEnum.EnumEntity, GenEntityData> _genEntityDataDic;

        /// <summary>
        /// Pre-incremented in GenEntity, so ids start at 1 and are never handed out twice.
        /// </summary>
        private static int _serialId = 0;

        public static void AddWaitingFoodCustomer(EntityCustomer customer)
        {
            if (!waitingFoodCustomer.Contains(customer))
            {
                waitingFoodCustomer.Add(customer);
            }
        }

        public static void RemoveWaitingFoodCustomer(EntityCustomer customer)
        {
            if (waitingFoodCustomer.Contains(customer))
            {
                waitingFoodCustomer.Remove(customer);
            }
        }

        /// <summary>
        /// Linear scan that returns the first worker whose Contains(id) is true, or null; each
        /// entry's Logic must be an EntityWorker, or the cast throws.
        /// </summary>
        public static EntityWorker GetWorkerEntity(int id)
        {
            foreach (Entity worker in Workers)
            {
                EntityWorker workerItem = (EntityWorker) worker.Logic;
                if (workerItem.Contains(id))
                {
                    return workerItem;
                }
            }

            return null;
        }

        public static void AddWorker(Entity worker)
        {
            Workers.Add(worker);
        }

        /// <summary>
        /// Counts the live entities loaded from this kind's asset name.
        /// </summary>
        public static int GetEntityTotalCount(MyEnum.EnumEntity enumEntity)
        {
            GenEntityData genEntityData = _genEntityDataDic[enumEntity];
            return MyGameEntry.Entity.GetEntities(genEntityData.AssetName).Length;
        }

        public static void GenEntity(MyEnum.EnumEntity enumEntity, object userdata = null)
        {
            GenEntityData genEntityData = _genEntityDataDic[enumEntity];
            if (!MyGameEntry.Entity.HasEntityGroup(genEntityData.GroupName))
            {
                // Groups are created on first use, and CUSTOMER_MAX_COUNT is passed for both
                // integer settings, including for the worker group.
                MyGameEntry.Entity.AddEntityGroup(genEntityData.GroupName, 60f, CUSTOMER_MAX_COUNT, 60f, CUSTOMER_MAX_COUNT);
            }

            MyGameEntry.Entity.ShowEntity(++_serialId, genEntityData.EntityType, genEntityData.AssetName,
                genEntityData.GroupName, userdata);
        }

        public static void HideEntity(EntityObjBase entityBase)
        {
            MyGameEntry.Entity.HideEntity(entityBase.Entity);
            // An exact type check, so subclasses of EntityWorker stay in the list.
            if (entityBase.GetType() == typeof(EntityWorker))
            {
                Workers.Remove(entityBase.Entity);
            }
        }
        
        private readonly struct GenEntityData
        {
            public readonly Type EntityType;
            public readonly string AssetName;
            public readonly string GroupName;

            public GenEntityData(Type entityType, string assetName, string groupName)
            {
                EntityType = entityType;
                AssetName = assetName;
                GroupName = groupName;
            }
        }

        static EntityUtils()
        {
            _genEntityDataDic = new Dictionary<MyEnum.EnumEntity, GenEntityData>();
            _genEntityDataDic.Add(MyEnum.EnumEntity.Customer, new GenEntityData(typeof(EntityCustomer), PATH_DOC + "Customer", "Customer"));
            _genEntityDataDic.Add(MyEnum.EnumEntity.Worker, new GenEntityData(typeof(EntityWorker), PATH_DOC + "Worker", "Worker"));
        }
    }
}
