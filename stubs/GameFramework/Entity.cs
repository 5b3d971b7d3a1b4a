// Stand-in for the Unity game framework's entities (UnityGameFramework.Runtime): EntityComponent
// (groups, show through the resource manager, hide, reuse of hidden instances), Entity,
// EntityLogic and the show success/failure events.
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
        public int Id { get; private set; }

        public string EntityAssetName { get; private set; }

        public string EntityGroupName { get; private set; }

        public EntityLogic Logic { get; private set; }

        public object Handle => gameObject;

        internal void Bind(int id, string entityAssetName, string entityGroupName, EntityLogic logic)
        {
            Id = id;
            EntityAssetName = entityAssetName;
            EntityGroupName = entityGroupName;
            Logic = logic;
        }
    }

    /// <summary>
    /// Entity behaviour: OnInit once per instance, OnShow on each show, OnUpdate every frame while
    /// shown, OnHide when hidden.
    /// </summary>
    public abstract class EntityLogic : MonoBehaviour
    {
        public Entity Entity { get; private set; }

        public string Name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public bool Available { get; private set; }

        public bool Visible
        {
            get => Available && gameObject.activeSelf;
            set
            {
                if (Available && gameObject.activeSelf != value)
                {
                    gameObject.SetActive(value);
                }
            }
        }

        public Transform CachedTransform { get; private set; }

        internal void Attach(Entity entity)
        {
            Entity = entity;
        }

        protected internal virtual void OnInit(object userData)
        {
            if (CachedTransform == null)
            {
                CachedTransform = transform;
            }
        }

        protected internal virtual void OnShow(object userData)
        {
            Available = true;
        }

        protected internal virtual void OnHide(bool isShutdown, object userData)
        {
            Available = false;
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

        public float Duration { get; private set; }

        public object UserData { get; private set; }

        public static ShowEntitySuccessEventArgs Create(Type entityLogicType, Entity entity, float duration, object userData)
        {
            ShowEntitySuccessEventArgs e = ReferencePool.Acquire<ShowEntitySuccessEventArgs>();
            e.EntityLogicType = entityLogicType;
            e.Entity = entity;
            e.Duration = duration;
            e.UserData = userData;
            return e;
        }

        public override void Clear()
        {
            EntityLogicType = null;
            Entity = null;
            Duration = 0f;
            UserData = null;
        }
    }

    public sealed class ShowEntityFailureEventArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(ShowEntityFailureEventArgs).GetHashCode();

        public override int Id => EventId;

        public int EntityId { get; private set; }

        public Type EntityLogicType { get; private set; }

        public string EntityAssetName { get; private set; }

        public string EntityGroupName { get; private set; }

        public string ErrorMessage { get; private set; }

        public object UserData { get; private set; }

        public static ShowEntityFailureEventArgs Create(int entityId, Type entityLogicType, string entityAssetName, string entityGroupName, string errorMessage, object userData)
        {
            ShowEntityFailureEventArgs e = ReferencePool.Acquire<ShowEntityFailureEventArgs>();
            e.EntityId = entityId;
            e.EntityLogicType = entityLogicType;
            e.EntityAssetName = entityAssetName;
            e.EntityGroupName = entityGroupName;
            e.ErrorMessage = errorMessage;
            e.UserData = userData;
            return e;
        }

        public override void Clear()
        {
            EntityId = 0;
            EntityLogicType = null;
            EntityAssetName = null;
            EntityGroupName = null;
            ErrorMessage = null;
            UserData = null;
        }
    }

    /// <summary>
    /// Shows entities from prefabs loaded through the resource manager. A hidden entity stays in
    /// its group (up to the group's capacity) and is shown again for the same asset; hidden ones
    /// older than the group's expire time are destroyed at each auto-release interval.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class EntityComponent : GameFrameworkComponent
    {
        private sealed class EntityGroup
        {
            public string Name;
            public float AutoReleaseInterval;
            public int Capacity;
            public float ExpireTime;
            public int Priority;
            public float AutoReleaseTime;
            public Transform Root;
            public readonly List<(Entity Entity, float HideTime)> Hidden = new List<(Entity, float)>();
        }

        private sealed class ShowEntityInfo
        {
            public int EntityId;
            public Type EntityLogicType;
            public string EntityGroupName;
            public object UserData;
        }

        [SerializeField]
        private Transform m_InstanceRoot = null;

        private IResourceManager m_ResourceManager = null;
        private EventComponent m_EventComponent = null;
        private LoadAssetCallbacks m_LoadAssetCallbacks = null;
        private readonly Dictionary<string, EntityGroup> m_Groups = new Dictionary<string, EntityGroup>();
        private readonly Dictionary<int, Entity> m_Entities = new Dictionary<int, Entity>();
        private readonly HashSet<int> m_LoadingEntityIds = new HashSet<int>();

        public int EntityCount => m_Entities.Count;

        public int EntityGroupCount => m_Groups.Count;

        protected override void Awake()
        {
            base.Awake();
            m_ResourceManager = GameFrameworkEntry.GetModule<IResourceManager>();
            m_LoadAssetCallbacks = new LoadAssetCallbacks(OnLoadEntitySuccess, OnLoadEntityFailure);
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
                    continue;
                }

                if (m_Entities.TryGetValue(entity.Id, out Entity shown) && shown == entity)
                {
                    entity.Logic.OnUpdate(Time.deltaTime, Time.unscaledDeltaTime);
                }
            }

            foreach (EntityGroup group in m_Groups.Values)
            {
                group.AutoReleaseTime += Time.unscaledDeltaTime;
                if (group.AutoReleaseTime < group.AutoReleaseInterval)
                {
                    continue;
                }

                group.AutoReleaseTime = 0f;
                for (int i = group.Hidden.Count - 1; i >= 0; i--)
                {
                    if (Time.unscaledTime - group.Hidden[i].HideTime >= group.ExpireTime)
                    {
                        if (group.Hidden[i].Entity != null)
                        {
                            Destroy(group.Hidden[i].Entity.gameObject);
                        }

                        group.Hidden.RemoveAt(i);
                    }
                }
            }
        }

        public bool HasEntityGroup(string entityGroupName)
        {
            return entityGroupName != null && m_Groups.ContainsKey(entityGroupName);
        }

        public bool AddEntityGroup(string entityGroupName, float instanceAutoReleaseInterval, int instanceCapacity, float instanceExpireTime, int instancePriority)
        {
            if (string.IsNullOrEmpty(entityGroupName) || HasEntityGroup(entityGroupName))
            {
                return false;
            }

            EntityGroup group = new EntityGroup
            {
                Name = entityGroupName,
                AutoReleaseInterval = instanceAutoReleaseInterval,
                Capacity = instanceCapacity,
                ExpireTime = instanceExpireTime,
                Priority = instancePriority
            };
            group.Root = new GameObject("Entity Group - " + entityGroupName).transform;
            group.Root.SetParent(GetInstanceRoot());
            group.Root.localScale = Vector3.one;
            m_Groups.Add(entityGroupName, group);
            return true;
        }

        public bool HasEntity(int entityId)
        {
            return m_Entities.ContainsKey(entityId);
        }

        public bool IsLoadingEntity(int entityId)
        {
            return m_LoadingEntityIds.Contains(entityId);
        }

        public Entity GetEntity(int entityId)
        {
            return m_Entities.TryGetValue(entityId, out Entity entity) ? entity : null;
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

        public Entity[] GetAllLoadedEntities()
        {
            return new List<Entity>(m_Entities.Values).ToArray();
        }

        public void ShowEntity<T>(int entityId, string entityAssetName, string entityGroupName, object userData = null) where T : EntityLogic
        {
            ShowEntity(entityId, typeof(T), entityAssetName, entityGroupName, userData);
        }

        /// <summary>
        /// A hidden instance of the same asset in the group is shown again at once; otherwise the
        /// prefab is loaded and instantiated. Either way ShowEntitySuccessEventArgs is fired.
        /// </summary>
        public void ShowEntity(int entityId, Type entityLogicType, string entityAssetName, string entityGroupName, object userData = null)
        {
            if (entityLogicType == null || !typeof(EntityLogic).IsAssignableFrom(entityLogicType))
            {
                Log.Error("Entity logic type is invalid.");
                return;
            }

            if (string.IsNullOrEmpty(entityAssetName))
            {
                throw new GameFrameworkException("Entity asset name is invalid.");
            }

            if (!m_Groups.TryGetValue(entityGroupName ?? string.Empty, out EntityGroup group))
            {
                throw new GameFrameworkException(GameFramework.Utility.Text.Format("Entity group '{0}' is not exist.", entityGroupName));
            }

            if (m_Entities.ContainsKey(entityId) || m_LoadingEntityIds.Contains(entityId))
            {
                throw new GameFrameworkException(GameFramework.Utility.Text.Format("Entity id '{0}' is already exist.", entityId));
            }

            for (int i = group.Hidden.Count - 1; i >= 0; i--)
            {
                Entity hidden = group.Hidden[i].Entity;
                if (hidden == null)
                {
                    group.Hidden.RemoveAt(i);
                    continue;
                }

                if (hidden.EntityAssetName == entityAssetName && entityLogicType.IsInstanceOfType(hidden.Logic))
                {
                    group.Hidden.RemoveAt(i);
                    hidden.Bind(entityId, entityAssetName, group.Name, hidden.Logic);
                    hidden.gameObject.SetActive(true);
                    ShowEntityInstance(hidden, entityLogicType, 0f, userData);
                    return;
                }
            }

            m_LoadingEntityIds.Add(entityId);
            m_ResourceManager.LoadAsset(entityAssetName, typeof(GameObject), m_LoadAssetCallbacks,
                new ShowEntityInfo { EntityId = entityId, EntityLogicType = entityLogicType, EntityGroupName = group.Name, UserData = userData });
        }

        public void HideEntity(int entityId, object userData = null)
        {
            if (m_LoadingEntityIds.Remove(entityId))
            {
                return;
            }

            if (!m_Entities.TryGetValue(entityId, out Entity entity))
            {
                Log.Warning("Can not find entity '{0}'.", entityId);
                return;
            }

            HideEntity(entity, userData);
        }

        /// <summary>
        /// OnHide runs, the object is deactivated and kept in its group for reuse.
        /// </summary>
        public void HideEntity(Entity entity, object userData = null)
        {
            if (entity == null)
            {
                Log.Warning("Entity is invalid.");
                return;
            }

            if (!m_Entities.TryGetValue(entity.Id, out Entity shown) || shown != entity)
            {
                Log.Warning("Entity '{0}' is not shown.", entity.Id);
                return;
            }

            m_Entities.Remove(entity.Id);
            entity.Logic.OnHide(false, userData);
            entity.gameObject.SetActive(false);

            if (m_Groups.TryGetValue(entity.EntityGroupName, out EntityGroup group) && group.Hidden.Count < group.Capacity)
            {
                group.Hidden.Add((entity, Time.unscaledTime));
            }
            else
            {
                Destroy(entity.gameObject);
            }
        }

        private void OnLoadEntitySuccess(string entityAssetName, object entityAsset, float duration, object userData)
        {
            ShowEntityInfo info = (ShowEntityInfo)userData;
            if (!m_LoadingEntityIds.Remove(info.EntityId))
            {
                // Hidden while it was loading.
                return;
            }

            GameObject prefab = entityAsset as GameObject;
            if (prefab == null || !m_Groups.TryGetValue(info.EntityGroupName, out EntityGroup group))
            {
                ReportShowFailure(entityAssetName, LoadResourceStatus.TypeError, "Entity asset is not a prefab.", info);
                return;
            }

            GameObject instance = Instantiate(prefab, group.Root);
            instance.name = prefab.name;
            if (!instance.activeSelf)
            {
                instance.SetActive(true);
            }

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

            entity.Bind(info.EntityId, entityAssetName, group.Name, logic);
            logic.Attach(entity);
            logic.OnInit(info.UserData);
            ShowEntityInstance(entity, info.EntityLogicType, duration, info.UserData);
        }

        private void OnLoadEntityFailure(string entityAssetName, LoadResourceStatus status, string errorMessage, object userData)
        {
            ShowEntityInfo info = (ShowEntityInfo)userData;
            if (!m_LoadingEntityIds.Remove(info.EntityId))
            {
                return;
            }

            ReportShowFailure(entityAssetName, status, errorMessage, info);
        }

        private void ReportShowFailure(string entityAssetName, LoadResourceStatus status, string errorMessage, ShowEntityInfo info)
        {
            string message = GameFramework.Utility.Text.Format("Show entity failure, asset name '{0}', status '{1}', error message '{2}'.", entityAssetName, status, errorMessage);
            Log.Warning(message);
            FireEvent(ShowEntityFailureEventArgs.Create(info.EntityId, info.EntityLogicType, entityAssetName, info.EntityGroupName, message, info.UserData));
        }

        private void ShowEntityInstance(Entity entity, Type entityLogicType, float duration, object userData)
        {
            m_Entities.Add(entity.Id, entity);
            entity.Logic.OnShow(userData);
            FireEvent(ShowEntitySuccessEventArgs.Create(entityLogicType, entity, duration, userData));
        }

        private Transform GetInstanceRoot()
        {
            if (m_InstanceRoot == null)
            {
                m_InstanceRoot = new GameObject("Entity Instances").transform;
                m_InstanceRoot.SetParent(transform);
                m_InstanceRoot.localScale = Vector3.one;
            }

            return m_InstanceRoot;
        }

        private void FireEvent(GameEventArgs e)
        {
            if (m_EventComponent == null)
            {
                m_EventComponent = GameEntry.GetComponent<EventComponent>();
            }

            m_EventComponent.Fire(this, e);
        }
    }
}
