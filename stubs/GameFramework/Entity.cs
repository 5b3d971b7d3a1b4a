// Stand-in for the Unity game framework's entities (UnityGameFramework.Runtime): EntityComponent
// (groups, show through the resource manager, hide, reuse of hidden instances), Entity,
// EntityLogic and the show success event.
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Sits on each entity instance beside its logic.
    /// </summary>
    public sealed class Entity : MonoBehaviour
    {
        public int Id { get; internal set; }

        public string EntityAssetName { get; internal set; }

        public string EntityGroupName { get; internal set; }

        public EntityLogic Logic { get; internal set; }
    }

    /// <summary>
    /// Entity behaviour: OnInit once per instance, OnShow on each show, OnUpdate every frame while
    /// shown, OnHide when hidden.
    /// </summary>
    public abstract class EntityLogic : MonoBehaviour
    {
        public Entity Entity { get; internal set; }

        protected internal virtual void OnInit(object userData)
        {
        }

        protected internal virtual void OnShow(object userData)
        {
        }

        protected internal virtual void OnHide(bool isShutdown, object userData)
        {
        }

        protected internal virtual void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
        }
    }

    public sealed class ShowEntitySuccessEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(ShowEntitySuccessEventArgs).GetHashCode();

        public override int Id => EventId;

        public Type EntityLogicType { get; private set; }

        public Entity Entity { get; private set; }

        public static ShowEntitySuccessEventArgs Create(Type entityLogicType, Entity entity)
        {
            ShowEntitySuccessEventArgs e = ReferencePool.Acquire<ShowEntitySuccessEventArgs>();
            e.EntityLogicType = entityLogicType;
            e.Entity = entity;
            return e;
        }

        public override void Clear()
        {
            EntityLogicType = null;
            Entity = null;
        }
    }

    /// <summary>
    /// Shows entities from prefabs loaded through the resource manager. A hidden entity stays in
    /// its group (up to the group's capacity) and is shown again for the same asset.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class EntityComponent : GameFrameworkComponent
    {
        private sealed class EntityGroup
        {
            public string Name;
            public int Capacity;
            public readonly List<Entity> Hidden = new List<Entity>();
        }

        private sealed class ShowEntityInfo
        {
            public int EntityId;
            public Type EntityLogicType;
            public EntityGroup Group;
            public object UserData;
        }

        private IResourceManager m_ResourceManager = null;
        private LoadAssetCallbacks m_LoadAssetCallbacks = null;
        private readonly Dictionary<string, EntityGroup> m_Groups = new Dictionary<string, EntityGroup>();
        private readonly Dictionary<int, Entity> m_Entities = new Dictionary<int, Entity>();

        protected override void Awake()
        {
            base.Awake();
            m_ResourceManager = GameFrameworkEntry.GetModule<IResourceManager>();
            m_LoadAssetCallbacks = new LoadAssetCallbacks(OnLoadEntitySuccess);
        }

        private void Update()
        {
            foreach (KeyValuePair<int, Entity> pair in new List<KeyValuePair<int, Entity>>(m_Entities))
            {
                Entity entity = pair.Value;
                if (entity == null)
                {
                    // Destroyed from outside (Unity null): forgotten.
                    m_Entities.Remove(pair.Key);
                }
                else if (m_Entities.TryGetValue(entity.Id, out Entity shown) && shown == entity)
                {
                    entity.Logic.OnUpdate(Time.deltaTime, Time.unscaledDeltaTime);
                }
            }
        }

        public bool HasEntityGroup(string entityGroupName)
        {
            return m_Groups.ContainsKey(entityGroupName);
        }

        /// <summary>
        /// Only the capacity (how many hidden instances are kept) is used.
        /// </summary>
        public void AddEntityGroup(string entityGroupName, float instanceAutoReleaseInterval, int instanceCapacity, float instanceExpireTime, int instancePriority)
        {
            m_Groups.Add(entityGroupName, new EntityGroup { Name = entityGroupName, Capacity = instanceCapacity });
        }

        /// <summary>
        /// The shown entities made from this asset.
        /// </summary>
        public Entity[] GetEntities(string entityAssetName)
        {
            List<Entity> result = new List<Entity>();
            foreach (Entity entity in m_Entities.Values)
            {
                if (entity != null && entity.EntityAssetName == entityAssetName)
                {
                    result.Add(entity);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// A hidden instance of the same asset in the group is shown again at once; otherwise the
        /// prefab is loaded and instantiated. Either way ShowEntitySuccessEventArgs is fired.
        /// </summary>
        public void ShowEntity(int entityId, Type entityLogicType, string entityAssetName, string entityGroupName, object userData)
        {
            EntityGroup group = m_Groups[entityGroupName];
            group.Hidden.RemoveAll(h => h == null);
            for (int i = group.Hidden.Count - 1; i >= 0; i--)
            {
                Entity hidden = group.Hidden[i];
                if (hidden.EntityAssetName == entityAssetName && entityLogicType.IsInstanceOfType(hidden.Logic))
                {
                    group.Hidden.RemoveAt(i);
                    hidden.Id = entityId;
                    hidden.gameObject.SetActive(true);
                    ShowEntityInstance(hidden, entityLogicType, userData);
                    return;
                }
            }

            m_ResourceManager.LoadAsset(entityAssetName, typeof(GameObject), m_LoadAssetCallbacks,
                new ShowEntityInfo { EntityId = entityId, EntityLogicType = entityLogicType, Group = group, UserData = userData });
        }

        /// <summary>
        /// OnHide runs, the object is deactivated and kept in its group for reuse.
        /// </summary>
        public void HideEntity(Entity entity)
        {
            if (!m_Entities.TryGetValue(entity.Id, out Entity shown) || shown != entity)
            {
                Log.Warning("Entity '{0}' is not shown.", entity.Id);
                return;
            }

            m_Entities.Remove(entity.Id);
            entity.Logic.OnHide(false, null);
            entity.gameObject.SetActive(false);

            EntityGroup group = m_Groups[entity.EntityGroupName];
            if (group.Hidden.Count < group.Capacity)
            {
                group.Hidden.Add(entity);
            }
            else
            {
                Destroy(entity.gameObject);
            }
        }

        private void OnLoadEntitySuccess(string entityAssetName, object entityAsset, float duration, object userData)
        {
            ShowEntityInfo info = (ShowEntityInfo)userData;
            GameObject prefab = (GameObject)entityAsset;
            GameObject instance = Instantiate(prefab, transform);
            instance.name = prefab.name;
            instance.SetActive(true);

            EntityLogic logic = instance.GetComponent(info.EntityLogicType) as EntityLogic;
            if (logic == null)
            {
                logic = instance.AddComponent(info.EntityLogicType) as EntityLogic;
            }

            Entity entity = instance.GetComponent<Entity>();
            if (entity == null)
            {
                entity = instance.AddComponent<Entity>();
            }

            entity.Id = info.EntityId;
            entity.EntityAssetName = entityAssetName;
            entity.EntityGroupName = info.Group.Name;
            entity.Logic = logic;
            logic.Entity = entity;
            logic.OnInit(info.UserData);
            ShowEntityInstance(entity, info.EntityLogicType, info.UserData);
        }

        private void ShowEntityInstance(Entity entity, Type entityLogicType, object userData)
        {
            m_Entities.Add(entity.Id, entity);
            entity.Logic.OnShow(userData);
            GameEntry.GetComponent<EventComponent>().Fire(this, ShowEntitySuccessEventArgs.Create(entityLogicType, entity));
        }
    }
}
