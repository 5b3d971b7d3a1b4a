/*
 * Runs one building area as a Unity component. Save data decides whether the area is unlocked, and
 * that sets which decoration object is shown. Its facility items (one per level) and point items
 * are loaded, and their worker and customer spots are gathered into one list with numeric ids.
 * Workers and customers then use those ids to reserve spots, read action names, find wait spots
 * and change object counts on the owning item. Loading happens through LoadRoom, through build
 * events handled in OnUnlockByBuild, or through the LvUp methods, which unlock the next item in
 * the save and reload.
 */
using Core.Base;
using GameFramework.Event;
using GameMain.Config;
using GameMain.Entities;
using GameMain.GameUtility;
using GameMain.Save;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityGameFramework.Runtime;
using UnityGameFramework.Runtime.Extensions;

namespace GameMain.GameObjects
{
#pragma warning disable 618


    /// <summary>
    /// 房间(顾客区,设施区,顾客厕所,雇员休息区,接待区等等)
    /// </summary>
    [RequireComponent(typeof(BoxCollider))]
    public class Room : MonoBehaviour
    {
        /// <summary>
        /// One registered spot: the Transform, the item that owns it, whether it is a worker or a
        /// customer spot, its type, and the object occupying it now.
        /// </summary>
        private class PointStruct
        {
            /// <summary>
            /// Taken from a static counter shared by every Room, so ids are unique across rooms in
            /// the process and start at 1. The -1 returned by the idle-point queries can therefore
            /// never collide with a real id. Ids are not saved, so they depend on the order in
            /// which entries are created.
            /// </summary>
            public int id;
            public Item item;
            public bool isWorkerPoint;
            public MyEnum.EnumWorkerPoint workerPointType;
            public MyEnum.EnumCustomerPoint customerPointType;
            /// <summary>
            /// Only the customer constructor sets WaitAction and UseAction, so on worker spots both
            /// stay null.
            /// </summary>
            public string WaitAction;
            public string UseAction;
            public Transform point;
            /// <summary>
            /// 正在使用设施的目标
            /// </summary>
            public GameObject usingObject;
            /// <summary>
            /// Customer spots always get Default here, which matters to IsNeedObj and
            /// GetWorkerPointIDs.
            /// </summary>
            public MyEnum.EnumHandObj handObjType;
            public PointStruct(Item item, Item.WorkerPointStruct workerPointStruct)
            {
                // Read-then-increment on the shared counter; both constructors do the same so the
                // two kinds of spot share one id sequence.
                id = _autoIncreaseId;
                _autoIncreaseId++;
                this.item = item;
                this.isWorkerPoint = true;
                // The customer type is set to FoodTable here, but every customer-spot query also
                // requires isWorkerPoint to be false, so worker spots never match on it.
                this.customerPointType = MyEnum.EnumCustomerPoint.FoodTable;
                this.point = workerPointStruct.point;
                this.usingObject = null;
                this.workerPointType = workerPointStruct.pointType;
                this.handObjType = workerPointStruct.handObjType;
            }
            public PointStruct(Item item, Item.CustomerPointStruct customerPointStruct)
            {
                id = _autoIncreaseId;
                _autoIncreaseId++;
                this.item = item;
                this.isWorkerPoint = false;
                this.customerPointType = customerPointStruct.pointType;
                this.point = customerPointStruct.point;
                this.usingObject = null;
                // Same pattern in reverse: worker queries require isWorkerPoint to be true, so
                // Counter set here is never matched for a customer spot.
                this.workerPointType = MyEnum.EnumWorkerPoint.Counter;
                this.WaitAction = customerPointStruct.waitAction;
                this.UseAction = customerPointStruct.useAction;
                this.handObjType = MyEnum.EnumHandObj.Default;
            }

            private static int _autoIncreaseId = 1;
        }

        /// <summary>
        /// Key used for this room's unlock state in BuildingSaveData, and compared against the room
        /// id that the content config gives for a build event.
        /// </summary>
        [SerializeField]
        public int ID;
        /// <summary>
        /// GetFoodMenu only returns dishes when this is Dining.
        /// </summary>
        public MyEnum.EnumRoom roomId;
        #region 点
        /// <summary>
        /// 创建后有建造点的点
        /// </summary>
        [SerializeField]
        private bool isHaveUnlockHide;
        /// <summary>
        /// Shown while the room is locked and hidden once it is unlocked; only touched when
        /// isHaveUnlockHide is set.
        /// </summary>
        [SerializeField]
        private GameObject hideGo;
        [SerializeField]
        private bool isHaveUnlockShow;
        /// <summary>
        /// The reverse of hideGo: hidden while locked and shown after unlock, gated by
        /// isHaveUnlockShow.
        /// </summary>
        [SerializeField]
        private GameObject showGo;
        /// <summary>
        /// 是否有设施
        /// </summary>
        [SerializeField]
        private bool isHaveFacility;
        [SerializeField]
        private GameObject facilitiesParent;
        /// <summary>
        /// Ordered by level: index i is facility level i + 1. LoadFacilityData, LvUpFacility and
        /// ShowAllRoom all rely on this order.
        /// </summary>
        [SerializeField]
        private List<Item> facilities;
        /// <summary>
        /// 是否有队伍
        /// </summary>
        [SerializeField]
        private bool isHaveQueue;
        [SerializeField]

        private QueuePoint queue;
        /// <summary>
        /// 是否有队伍
        /// </summary>
        public bool IsHaveQueue { get => isHaveQueue; }
        public QueuePoint Queue { get => queue; }

        /// <summary>
        /// Found or created by CreateBuildPoint.
        /// </summary>
        public Transform EventPoint;
        #endregion
        #region 点
        /// <summary>
        /// 建造时的点,建造解锁事件
        /// </summary>
        public void CreateBuildPoint()
        {
            // Runs only while EventPoint is unassigned, so later calls do nothing. A child named
            // EventPoint is tried first, then EventPoint_Build, and otherwise one is created. Each
            // path ends with a node named EventPoint_Build placed at the room's origin.
            if (EventPoint == null)
            {
                EventPoint = transform.Find("EventPoint");
                if (EventPoint == null)
                {
                    EventPoint = transform.Find("EventPoint_Build");
                    if (EventPoint == null)
                    {
                        EventPoint = new GameObject("EventPoint_Build").transform;
                        EventPoint.SetParent(transform);
                        EventPoint.position = transform.position;
                    }
                    else
                    {
                        EventPoint.position = transform.position;
                    }
                }
                else
                {
                    EventPoint.name = "EventPoint_Build";
                    EventPoint.position = transform.position;
                }
            }
        }
        /// <summary>
        /// Rebuilds the facility list from every Item under facilitiesParent, inactive ones
        /// included, in hierarchy order. Each one is flagged as a facility rather than a point and
        /// gets its event point.
        /// </summary>
        private void LoadFacilityEditor()
        {
            facilities = new List<Item>(facilitiesParent.GetComponentsInChildren<Item>(true));
            foreach (Item item in facilities)
            {
                item.SetIsPoint(false);
                item.CreateEventPoint();
            }
        }
        #endregion
        #region 工具

        /// <summary>
        /// Grows only: nothing removes entries. Lookups match entries either by id or by Transform
        /// reference.
        /// </summary>
        private List<PointStruct> _allPoints = new List<PointStruct>();
        /// <summary>
        /// Level of the highest unlocked facility (index + 1); stays 0 until LoadFacilityData finds
        /// an unlocked one, which leaves GetFoodMenu empty.
        /// </summary>
        private int _facilityLv;
        private BoxCollider _collider;
        /// <summary>
        /// Reads the save data on every access; the value is not cached.
        /// </summary>
        public bool IsUnlock
        {
            get
            {
                return MyGameEntry.Save.GetSaveData<BuildingSaveData>().IsUnlock(ID);
            }
        }
        private void Awake()
        {
            _collider = GetComponent<BoxCollider>();
            // Paired with the Unsubscribe in OnDestroy so a destroyed room stops receiving build
            // events.
            MyGameEntry.Event.Subscribe(Event.BuildAreaUpdateEventArgs.EventId, OnUnlockByBuild);

        }
        private void OnDestroy()
        {
            MyGameEntry.Event.Unsubscribe(Event.BuildAreaUpdateEventArgs.EventId, OnUnlockByBuild);
        }
        private void OnUnlockByBuild(object sender, GameEventArgs gameArgs)
        {
            Event.BuildAreaUpdateEventArgs buildArgs = (Event.BuildAreaUpdateEventArgs)gameArgs;
            // Every room hears every build event, so each room first checks that the content
            // belongs to it.
            if (MyGameEntry.ConfigData.GetConfigData<ContentConfigData>().GetRoomID(buildArgs.ContentId) != ID)
            {
                return;
            }
            ContentConfig contentConfig = MyGameEntry.ConfigData.GetConfigData<ContentConfigData>().ContentConfigDict[buildArgs.ContentId];
            // Level-up contents reload the facilities and point contents reload the points; other
            // content types are ignored.
            if (contentConfig.type == (int)MyEnum.EnumContentType.LvUpItem)
            {
                // Reloads only when the content id is one of this room's own facilities.
                int facilityIndex = facilities.FindIndex(e => e.ID == buildArgs.ContentId);
                if (facilityIndex != -1)
                {
                    LoadFacilityData();
                }
            }
            else if (contentConfig.type == (int)MyEnum.EnumContentType.PointItem)
            {
                int pointIndex = points.FindIndex(e => e.ID == buildArgs.ContentId);
                if (pointIndex != -1)
                {
                    LoadPointData();
                }
            }
        }
        /// <summary>
        /// Unlocks the first locked facility in list order, which is the next level, reloads, and
        /// stops. Nothing happens when every facility is already unlocked.
        /// </summary>
        public void LvUpFacility()
        {
            BuildingSaveData buildingSaveData = MyGameEntry.Save.GetSaveData<BuildingSaveData>();
            foreach (var facility in facilities)
            {
                if (!buildingSaveData.IsUnlock(facility.ID))
                {
                    buildingSaveData.Unlock(facility.ID);
                    LoadFacilityData();
                    return;
                }
            }

        }
        /// <summary>
        /// Same scheme for points: unlocks the first locked point in list order, then reloads.
        /// </summary>
        public void LvUpPoint()
        {
            BuildingSaveData buildingSaveData = MyGameEntry.Save.GetSaveData<BuildingSaveData>();
            foreach (var point in points)
            {
                if (!buildingSaveData.IsUnlock(point.ID))
                {
                    buildingSaveData.Unlock(point.ID);
                    LoadPointData();
                    return;
                }
            }
        }
        #endregion
        /// <summary>
        /// 根据存档插入的设施等级,加载数据,并加载对应点
        /// </summary>
        public void LoadFacilityData()
        {
            // Walks the facilities in level order. Each unlocked one is initialised with true and
            // the one before it is set back to false. Example: with [A, B, C] and only A and B
            // unlocked, A gets true, then B gets true while A gets false, then C gets false.
            // _facilityLv ends at 2 and B is the one whose spots are registered. This holds when
            // unlocks are contiguous from the start, which is what LvUpFacility produces.
            BuildingSaveData buildingSaveData = MyGameEntry.Save.GetSaveData<BuildingSaveData>();
            Item maxLvFacility = null;
            for (int i = 0; i < facilities.Count; i++)
            {
                Item facility = facilities[i];
                // A missing entry logs an error and aborts the whole load, so later facilities and
                // their spots are not processed.
                if (facility == null)
                {
                    Log.Error("设施丢失:" + roomId + "-" + ID);
                    return;
                }
                if (buildingSaveData.IsUnlock(facility.ID))
                {
                    facility.Init(this, true);
                    _facilityLv = i + 1;
                    maxLvFacility = facility;
                    if (i > 0)
                    {
                        facilities[i - 1].Init(this, false);
                    }
                }
                else
                {
                    facility.Init(this, false);
                }

            }
            // Spots come only from the top unlocked facility. If a spot's Transform is already
            // registered, the entry keeps its id and occupant and only its item is replaced.
            // Otherwise a new entry with a new id is added. Entries added for lower levels stay in
            // _allPoints.
            if (maxLvFacility != null)
            {
                foreach (var pointStruct in maxLvFacility.GetAllWorkerPoint())
                {
                    int index = _allPoints.FindIndex(e => e.point == pointStruct.point);
                    if (index == -1)
                    {
                        _allPoints.Add(new PointStruct(maxLvFacility, pointStruct));
                    }
                    else
                    {
                        _allPoints[index].item = maxLvFacility;
                    }
                }
                foreach (var pointStruct in maxLvFacility.GetAllCustomerPoint())
                {
                    int index = _allPoints.FindIndex(e => e.point == pointStruct.point);
                    if (index == -1)
                    {
                        _allPoints.Add(new PointStruct(maxLvFacility, pointStruct));
                    }
                    else
                    {
                        _allPoints[index].item = maxLvFacility;
                    }
                }
            }
        }
        [SerializeField]
        private bool isHavePoint;
        [SerializeField]
        private GameObject pointsParent;
        /// <summary>
        /// Unlike facilities, these items have no level order: every unlocked point is initialised
        /// and adds its spots.
        /// </summary>
        [SerializeField]
        private List<Item> points;
        /// <summary>
        /// Same as LoadFacilityEditor, but the items come from pointsParent and are flagged as
        /// points.
        /// </summary>
        private void LoadPointEditor()
        {
            points = new List<Item>(pointsParent.GetComponentsInChildren<Item>(true));
            foreach (Item item in points)
            {
                item.SetIsPoint(true);
                item.CreateEventPoint();
            }
        }
        /// <summary>
        /// Safe to call again: Transforms that are already registered are skipped, so existing ids
        /// and occupants are kept. Unlike LoadFacilityData, the owning item of an existing entry is
        /// never replaced.
        /// </summary>
        public void LoadPointData()
        {
            BuildingSaveData buildingSaveData = MyGameEntry.Save.GetSaveData<BuildingSaveData>();
            foreach (var point in points)
            {
                // As with facilities, a missing entry aborts the rest of the load.
                if (point == null)
                {
                    Log.Error("设施丢失:" + roomId + "-" + ID);
                    return;
                }
                if (buildingSaveData.IsUnlock(point.ID))
                {
                    point.Init(this, true);
                    foreach (var pointStruct in point.GetAllWorkerPoint())
                    {
                        if (_allPoints.FindIndex(e => e.point == pointStruct.point) == -1)
                        {
                            _allPoints.Add(new PointStruct(point, pointStruct));
                        }
                    }
                    foreach (var pointStruct in point.GetAllCustomerPoint())
                    {
                        if (_allPoints.FindIndex(e => e.point == pointStruct.point) == -1)
                        {
                            _allPoints.Add(new PointStruct(point, pointStruct));
                        }
                    }
                }
                else
                {
                    point.Init(this, false);
                }
            }
        }
        /// <summary>
        /// 通过视频解锁后,直接可以看到
        /// </summary>
        public void LoadRoom()
        {
            // A locked room only toggles its decoration. Facilities and points are not loaded, so
            // _allPoints stays empty until a later load after unlock.
            if (MyGameEntry.Save.GetSaveData<BuildingSaveData>().IsUnlock(ID))
            {
                if (isHaveUnlockHide)
                {
                    hideGo.SetActiveBetter(false);
                }
                if (isHaveUnlockShow)
                {
                    showGo.SetActiveBetter(true);
                }
                if (isHaveFacility)
                {
                    LoadFacilityData();
                }
                if (isHavePoint)
                {
                    LoadPointData();
                }
            }
            else
            {
                if (isHaveUnlockHide)
                {
                    hideGo.SetActiveBetter(true);
                }
                if (isHaveUnlockShow)
                {
                    showGo.SetActiveBetter(false);

                }

            }

        }
        /// <summary>
        /// 解锁时刷所有
        /// </summary>
        public void ShowAllRoom()
        {
            // Visual only and independent of the save: facilities, points, _allPoints and
            // _facilityLv are left unregistered or unchanged apart from object activation.
            if (isHaveUnlockHide)
            {
                hideGo.SetActiveBetter(false);
            }
            if (isHaveUnlockShow)
            {
                showGo.SetActiveBetter(true);
            }
            if (isHaveFacility)
            {
                for (int i = 0; i < facilities.Count; i++)
                {
                    Item facility = facilities[i];
                    // Only the last facility, the top level, is activated; every other level is
                    // deactivated.
                    if (i == facilities.Count - 1)
                    {
                        facility.gameObject.SetActiveBetter(true);
                    }
                    else
                    {
                        facility.gameObject.SetActiveBetter(false);
                    }

                }
            }
            if (isHavePoint)
            {
                for (int i = 0; i < points.Count; i++)
                {
                    Item point = points[i];
                    point.gameObject.SetActiveBetter(true);
                }
            }
        }
        /// <summary>
        /// 获取Item
        /// </summary>
        /// <param name="isPoint"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public Item GetItem(bool isPoint, int id)
        {
            // Returns null when no item has that id.
            if (isPoint)
            {
                return points.Find(e => e.ID == id);
            }
            return facilities.Find(e => e.ID == id);

        }
        /// <summary>
        /// 当前坐标是否在房子内
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public bool IsInMe(Vector3 pos)
        {
            // Tests only the XZ footprint of the collider's world-space bounds, with inclusive
            // edges, so height is ignored. Example: bounds from (0,0,0) to (10,3,10) contain
            // (5,50,10).
            var bound = _collider.bounds;
            var minPoi = bound.min;
            var maxPoi = bound.max;
            bool xIn = minPoi.x <= pos.x && maxPoi.x >= pos.x;
            bool zIn = minPoi.z <= pos.z && maxPoi.z >= pos.z;
            return xIn && zIn;
        }
        /// <summary>
        /// 获取某种类型的所有工作点
        /// </summary>
        /// <param name="pointType"></param>
        /// <returns></returns>
        public List<int> GetWorkerPointIDs(MyEnum.EnumWorkerPoint pointType)
        {
            // Returns every matching id; the list is empty when none match.
            return _allPoints.FindAll(e => e.isWorkerPoint && e.workerPointType == pointType).Select(e => e.id).ToList();
        }
        public int GetWorkerPointIDs(MyEnum.EnumWorkerPoint pointType,MyEnum.EnumHandObj handObj)
        {
            // Returns the first worker spot matching both type and held object. There must be at
            // least one such spot, because Find returns null and reading .id would then throw.
            return _allPoints.Find(e => e.isWorkerPoint && e.workerPointType == pointType && e.handObjType==handObj).id;
        }
        /// <summary>
        /// 获取空点,空点不是指没人用
        /// 指的是设施里没有游玩的设备
        /// 比如冰淇淋,有冰淇淋的机功能点才是有可选项的
        /// </summary>
        /// <param name="pointType"></param>
        /// <returns></returns>
        public int GetIdleRandomRunningCustomerPoint(MyEnum.EnumCustomerPoint pointType)
        {
            // Keeps customer spots of the type that are free and whose item both needs objects and
            // holds at least one. One is picked with the Random extension, or -1 is returned when
            // none qualify.
            var list = _allPoints.FindAll(e => !e.isWorkerPoint && e.customerPointType == pointType).FindAll(e => !e.usingObject && e.item.IsNeedObj && e.item.GetObjCount() > 0);
            if (list.Count > 0)
            {
                return list.Random().id;
            }
            return -1;
        }



        public int GetIdleRandomCustomerPoint(MyEnum.EnumCustomerPoint pointType)
        {
            // Same as above but ignores object stock: any free customer spot of the type
            // qualifies.
            var list = _allPoints.FindAll(e => !e.isWorkerPoint && e.customerPointType == pointType).FindAll(e => !e.usingObject);
            if (list.Count > 0)
            {
                return list.Random().id;
            }
            return -1;
        }
        /// <summary>
        /// 通过点id查找位置
        /// </summary>
        /// <param name="pointId"></param>
        /// <returns></returns>
        public Transform GetPointById(int pointId)
        {
            // Every id-based lookup below expects the id to be registered. Otherwise Find returns
            // null and the member access throws.
            return _allPoints.Find(e => e.id == pointId).point;
        }
        public string GetPointWaitActionById(int pointId)
        {
            return _allPoints.Find(e => e.id == pointId).WaitAction;
        }
        /// <summary>
        /// 在使用某个点
        /// </summary>
        /// <param name="pointId"></param>
        /// <param name="useObject"></param>
        public void Use(int pointId, GameObject useObject)
        {
            // Replaces whatever occupant was stored without checking, so exclusivity depends on
            // the caller testing IsUsing first.
            _allPoints.Find(e => e.id == pointId).usingObject = useObject;
        }
        /// <summary>
        /// 不使用某个点
        /// </summary>
        /// <param name="pointId"></param>
        public void UnUse(int pointId)
        {
            _allPoints.Find(e => e.id == pointId).usingObject = null;
        }
        /// <summary>
        /// 指定目标是否正在使用某个点
        /// </summary>
        /// <param name="pointId"></param>
        /// <param name="go"></param>
        /// <returns></returns>
        public bool IsMeUsing(int pointId, GameObject go)
        {
            // Passing null returns true for a free spot, since a free spot stores null.
            return _allPoints.Find(e => e.id == pointId).usingObject == go;
        }
        /// <summary>
        /// 某个点是否正在被使用
        /// </summary>
        /// <param name="pointId"></param>
        /// <returns></returns>
        public bool IsUsing(int pointId)
        {
            // Uses Unity's implicit Object-to-bool conversion, so a destroyed occupant reads as
            // free.
            return _allPoints.Find(e => e.id == pointId).usingObject;
        }
        /// <summary>
        /// 获取当前点的等候点Id
        /// </summary>
        /// <param name="pointId"></param>
        /// <returns></returns>
        public int GetWaitForPointId(int pointId)
        {
            // The owning item maps the spot's Transform to its wait spot's Transform. That
            // Transform must itself be registered in _allPoints for the second Find to succeed.
            PointStruct pointStruct = _allPoints.Find(e => e.id == pointId);
            Transform target = pointStruct.item.GetWaitForPoint(pointStruct.isWorkerPoint, pointStruct.point);
            return _allPoints.Find(e => e.point == target).id;
        }
        /// <summary>
        /// 获取当前点的等候点Transform
        /// </summary>
        /// <param name="pointId"></param>
        /// <returns></returns>
        public Transform GetWaitForPoint(int pointId)
        {
            PointStruct pointStruct = _allPoints.Find(e => e.id == pointId);
            Transform target = pointStruct.item.GetWaitForPoint(pointStruct.isWorkerPoint, pointStruct.point);
            // Returns the registered entry's Transform, which is the same Transform the item gave
            // back.
            return _allPoints.Find(e => e.point == target).point;
        }
        /// <summary>
        /// 获取当前点正在使用的对象
        /// </summary>
        /// <param name="targetPointId"></param>
        /// <returns></returns>
        public GameObject GetWaitForPointUsingObject(int targetPointId)
        {
            PointStruct pointStruct = _allPoints.Find(e => e.id == targetPointId);
            Transform target = pointStruct.item.GetWaitForPoint(pointStruct.isWorkerPoint, pointStruct.point);
            // Returns null when the wait spot is free.
            return _allPoints.Find(e => e.point == target).usingObject;
        }
        /// <summary>
        /// 取消使用等候点
        /// </summary>
        /// <param name="targetPointId"></param>
        /// <returns></returns>
        public GameObject UnUseWaitForPoint(int targetPointId)
        {
            // Frees the wait spot and returns whoever held it, or null if it was already free.
            PointStruct pointStruct = _allPoints.Find(e => e.id == targetPointId);
            Transform target = pointStruct.item.GetWaitForPoint(pointStruct.isWorkerPoint, pointStruct.point);
            PointStruct waitForPoint = _allPoints.Find(e => e.point == target);
            GameObject usingObject = waitForPoint.usingObject;
            waitForPoint.usingObject = null;
            return usingObject;
        }

        /// <summary>
        /// Customers currently in the room; UseRoom's Contains check keeps each customer in the
        /// list once.
        /// </summary>
        private List<EntityCustomer> _usedCustomers = new List<EntityCustomer>();
        /// <summary>
        /// 进入时调用
        /// </summary>
        /// <param name="entityCustomer"></param>
        public void UseRoom(EntityCustomer entityCustomer)
        {
            if (!_usedCustomers.Contains(entityCustomer))
            {
                _usedCustomers.Add(entityCustomer);
            }
        }
        public int UsedCustomerCount { get => _usedCustomers.Count; }
        /// <summary>
        /// 离开时调用
        /// </summary>
        /// <param name="customer"></param>
        public void UnUseRoom(EntityCustomer customer)
        {
            if (_usedCustomers.Contains(customer))
            {
                _usedCustomers.Remove(customer);
            }
        }
        /// <summary>
        /// 使用快捷方式
        /// </summary>
        /// <param name="pointId"></param>
        /// <returns></returns>
        public string GetPointUseActionById(int pointId)
        {
            return _allPoints.Find(e => e.id == pointId).UseAction;
        }
        /// <summary>
        /// 获取该房间可以点的菜
        /// </summary>
        /// <returns></returns>
        public List<MyEnum.EnumHandObj> GetFoodMenu()
        {
            // A non-Dining room returns an empty list. Otherwise the list holds one enum value per
            // facility level, counting from 1. Example: _facilityLv 3 gives the values 1, 2 and 3.
            List<MyEnum.EnumHandObj> list = new List<MyEnum.EnumHandObj>();
            if (roomId != MyEnum.EnumRoom.Dining)
            {
                return list;
            }
            for (int i = 0; i < _facilityLv; i++)
            {
                list.Add((MyEnum.EnumHandObj)(1 + i));
            }
            return list;
        }
        /// <summary>
        /// 获取某个点位的手持物种类
        /// </summary>
        /// <param name="pointID"></param>
        /// <returns></returns>
        public MyEnum.EnumHandObj GetWorkerPointHandObjType(int pointID)
        {
            return _allPoints.Find(e => e.id == pointID).handObjType;
        }
        /// <summary>
        /// 获取当前点所在的设施
        /// </summary>
        /// <param name="pointId"></param>
        /// <returns></returns>
        public Item GetItemByPointId(int pointId)
        {
            return _allPoints.Find(e => e.id == pointId).item;
        }
        /// <summary>
        /// 设施是否空了,不能什么都拿吧
        /// </summary>
        /// <param name="pointID"></param>
        /// <returns></returns>
        public bool ItemObjIsEmpty(int pointID)
        {
            // An item that does not need objects never counts as empty.
            Item item = _allPoints.Find(e => e.id == pointID).item;
            return item.IsNeedObj && item.GetObjCount() == 0;
        }
        /// <summary>
        /// 设施玩满了
        /// </summary>
        /// <param name="pointID"></param>
        /// <returns></returns>
        public bool ItemObjIsFull(int pointID)
        {
            Item item = _allPoints.Find(e => e.id == pointID).item;
            // Unlike the emptiness check, this is not gated on IsNeedObj and compares the count
            // against the item's capacity directly.
            return item.GetObjCount() >= item.GetObjCapacity();
        }
        /// <summary>
        /// 创造一个物体给该设施,数量自动加,并把食物加进来
        /// </summary>
        /// <param name="pointID"></param>
        public void AddItemObj(int pointID)
        {
            Item item = _allPoints.Find(e => e.id == pointID).item;
            // Goes through the spot's current owning item, so after a facility upgrade a
            // re-pointed entry forwards to the new level.
            item.AddObj();
        }
        /// <summary>
        /// 消耗一个物体,数量自动减,设施物体也会消耗
        /// </summary>
        /// <param name="pointID"></param>
        public void ReduceObj(int pointID)
        {
            Item item = _allPoints.Find(e => e.id == pointID).item;
            // Forwards to the owning item's ReduceObj; the count change happens there.
            item.ReduceObj();
        }
        /// <summary>
        /// 要掉钱的时候调用
        /// </summary>
        /// <param name="pointID"></param>
        public void AddMoney(int pointID, Transform fromTrans)
        {
            Item item = _allPoints.Find(e => e.id == pointID).item;
            // fromTrans is passed through unchanged to the owning item.
            item.AddMoney(fromTrans);
        }
        public bool IsNeedObj(int pointID, MyEnum.EnumHandObj handObj)
        {
            // Compares only the spot's stored held-object type; the item is not consulted.
            // Customer spots store Default, so for them this is true only when handObj is Default.
            return _allPoints.Find(e => e.id == pointID).handObjType == handObj;
        }
    }
}
