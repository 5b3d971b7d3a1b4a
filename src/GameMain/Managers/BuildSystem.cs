/*
 * Keeps the home scene's buildings in step with the save. Rooms collected in the editor for each
 * area are indexed by ID at start, and areas and rooms are shown or hidden by their unlock state.
 * Marker prefabs are placed on content entries whose unlock conditions hold. LoadRoomEditor must
 * have filled _roomDict before OnStart runs, because OnStart, LoadArea, Expand and ShowAllArea all
 * read it. After an unlock through Unlock, BuildRoom, Expand or the build-area event, the affected
 * rooms reload. When OnUpdate removes a used marker, CheckEventPoint runs again to add markers for
 * entries that have become eligible. Garbage cans and money points register here and answer
 * nearest-point queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Base;
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using GameMain.Config;
using GameMain.GameObjects;
using GameMain.GameUtility;
using GameMain.Save;
using GameMain.UI;
using Pathfinding;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace GameMain.Managers
{
    public class BuildSystem : BaseSystem
    {
        /// <summary>
        /// 展示的房间的物品
        /// </summary>
        [SerializeField] private Dictionary<int, AreaObjs> expandBuildObjDict;

        /// <summary>
        /// 编辑器存储的房间数据
        /// </summary>
        [SerializeField] private Dictionary<int, List<Room>> _roomDict;

        /// <summary>
        /// 类型 - 房间
        /// </summary>
        private Dictionary<int, Room> _idRoomDict;

        /// <summary>
        /// Markers currently in the scene. Only the load callbacks in CheckEventPoint add entries,
        /// and OnUpdate removes them once used.
        /// </summary>
        private List<EventPoint> _eventPoints;

        /// <summary>
        /// 正在加载标记的内容ID
        /// </summary>
        private readonly HashSet<int> _loadingIds = new HashSet<int>();

        /// <summary>
        /// Created by the first RegisterGarbageCan call; GetNearestGarbageCan treats null the same
        /// as an empty list.
        /// </summary>
        private List<GarbageCan> _garbageCans;
        /// <summary>
        /// Created by the first RegisterMoneyPoint call; GetNearestMoneyPoint treats null the same
        /// as an empty list.
        /// </summary>
        private List<Money> _moneyPoints;

        /// <summary>
        /// 家园外的寻路区域模型
        /// </summary>
        [SerializeField] private GraphUpdateScene outRoadGUO;

        /// <summary>
        /// Builds a new list on each read, so callers can change it without touching the index.
        /// </summary>
        public List<Room> AllRooms => _idRoomDict.Values.ToList();

        /// <summary>
        /// 在编辑器加载房间
        /// </summary>
        public void LoadRoomEditor()
        {
            // Rebuilt from scratch, so calling this again replaces earlier results instead of
            // appending to them.
            _roomDict = new Dictionary<int, List<Room>>();
            foreach (var kvp in expandBuildObjDict)
            {
                // The true argument also collects rooms on inactive objects, which matters because
                // locked areas are kept hidden.
                var rooms = kvp.Value.showObj.GetComponentsInChildren<Room>(true);
                var list = new List<Room>();
                foreach (var room in rooms)
                {
                    list.Add(room);
                }

                _roomDict.Add(kvp.Key, list);
            }
        }

        /// <summary>
        /// 类似游戏Awake，初始化等等
        /// </summary>
        public override void OnStart()
        {
            _idRoomDict = new Dictionary<int, Room>();
            //登记每个ID的房间数据
            foreach (var keyValuePair in _roomDict)
            {
                foreach (var room in keyValuePair.Value)
                {
                    // On a duplicate ID, the first room found keeps the slot and the later one is
                    // left out of every ID lookup.
                    if (_idRoomDict.ContainsKey(room.ID))
                    {
                        Log.Error("有重复的id：" + room.ID);
                        continue;
                    }

                    _idRoomDict.Add(room.ID, room);
                }
            }

            //家园外的寻路模型启用
            outRoadGUO.Apply();

            // Order matters: areas and rooms are shown first, and _eventPoints must exist before
            // CheckEventPoint reads and fills it.
            LoadArea();
            _eventPoints = new List<EventPoint>();
            CheckEventPoint();

            // Subscribed last, so the handler only runs once _idRoomDict is complete.
            MyGameEntry.Event.Subscribe(Event.BuildAreaUpdateEventArgs.EventId, OnUnlockByBuild);
        }

        /// <summary>
        /// Reloads the room whose ID equals the event's content ID; content IDs that are not rooms
        /// are ignored.
        /// </summary>
        private void OnUnlockByBuild(object sender, GameEventArgs args)
        {
            var e = (Event.BuildAreaUpdateEventArgs)args;
            if (_idRoomDict.ContainsKey(e.ContentId))
            {
                _idRoomDict[e.ContentId].LoadRoom();
            }
        }

        /// <summary>
        /// unity update
        /// </summary>
        public override void OnUpdate()
        {
            // A used marker is hidden at once and destroyed two seconds later. It leaves the list
            // immediately, so it is no longer counted or returned as nearest.
            var anyRemoved = false;
            for (var i = 0; i < _eventPoints.Count; i++)
            {
                var point = _eventPoints[i];
                if (point.IsUsed)
                {
                    point.SetInVisible();
                    Destroy(point.gameObject, 2f);
                    _eventPoints.Remove(point);
                    anyRemoved = true;
                    // Remove shifts later entries down one slot, so the index steps back to visit
                    // the entry that moved into slot i.
                    i--;
                }
            }

            if (anyRemoved)
            {
                // A used marker usually follows an unlock, which can make more content eligible,
                // so the marker pass reruns only when something was removed.
                CheckEventPoint();
            }
        }

        public override void OnLateUpdate()
        {
        }

        public override void OnFixedUpdate()
        {
        }

        /// <summary>
        /// 按解锁情况显示区域
        /// </summary>
        private void LoadArea()
        {
            // An unlocked area loads each of its rooms and, except for area 0, shows its showObj
            // and hides the objects it replaces. A locked area, area 0 included, gets the reverse.
            var buildingSaveData = MyGameEntry.Save.GetSaveData<BuildingSaveData>();
            foreach (var keyValuePair in _roomDict)
            {
                if (buildingSaveData.IsUnlock(keyValuePair.Key))
                {
                    foreach (var room in _roomDict[keyValuePair.Key])
                    {
                        room.LoadRoom();
                    }

                    // When area 0 is unlocked, its shown and hidden objects are left as they are.
                    if (keyValuePair.Key != 0)
                    {
                        GameTools.SetActiveBetter(expandBuildObjDict[keyValuePair.Key].showObj, true);
                        foreach (var hideObj in expandBuildObjDict[keyValuePair.Key].hideObjs)
                        {
                            GameTools.SetActiveBetter(hideObj, false);
                        }
                    }
                }
                else
                {
                    GameTools.SetActiveBetter(expandBuildObjDict[keyValuePair.Key].showObj, false);
                    foreach (var hideObj in expandBuildObjDict[keyValuePair.Key].hideObjs)
                    {
                        GameTools.SetActiveBetter(hideObj, true);
                    }
                }
            }
        }

        /// <summary>
        /// 生成任务点
        /// </summary>
        private void CheckEventPoint()
        {
            // Collects every locked content ID whose condition holds. It then requests one marker
            // prefab load per ID that has neither a marker nor a load under way.
            var tempList = new List<int>();
            var buildingSaveData = MyGameEntry.Save.GetSaveData<BuildingSaveData>();
            var contentConfigData = MyGameEntry.ConfigData.GetConfigData<ContentConfigData>();
            foreach (var keyValuePair in contentConfigData.ContentConfigDict)
            {
                if (!buildingSaveData.IsUnlock(keyValuePair.Key))
                {
                    // Condition 2 needs the content ID given by conditionValue to be unlocked.
                    // Condition 3 needs the map level to reach conditionValue: level 4 passes a
                    // value of 4 but not 5. Any other condition gets no marker here.
                    switch (keyValuePair.Value.condition)
                    {
                        case 2:
                            if (!buildingSaveData.IsUnlock(keyValuePair.Value.conditionValue))
                            {
                                continue;
                            }
                            break;
                        case 3:
                            var mapLv = buildingSaveData.GetMapLevel(out _);
                            if (mapLv < keyValuePair.Value.conditionValue)
                            {
                                continue;
                            }
                            break;
                        default: continue;
                    }

                    if (keyValuePair.Value.type == (int)MyEnum.EnumContentType.Worker)//当员工类型解锁的时候检查下前置员工是否解锁
                    {
                        // Only the first ID in the predecessor list is tested. An empty list means
                        // there is no predecessor, so the entry qualifies.
                        var lowLevelWorkerIds = contentConfigData.GetLowLevelWorkerIds(keyValuePair.Key);
                        if (lowLevelWorkerIds.Count == 0)
                        {
                            tempList.Add(keyValuePair.Key);
                        }
                        else if (buildingSaveData.IsUnlock(lowLevelWorkerIds[0]))
                        {
                            tempList.Add(keyValuePair.Key);
                        }
                    }
                    else if (keyValuePair.Value.type == (int)MyEnum.EnumContentType.LvUpItem)//当升级项解锁时检查下前置升级项是否解锁
                    {
                        // Same rule as for workers: with no predecessor the entry qualifies;
                        // otherwise the first predecessor must be unlocked.
                        var lowLevelLvUpItemIds = contentConfigData.GetLowLevelLvUpItemIds(keyValuePair.Key);
                        if (lowLevelLvUpItemIds.Count == 0)
                        {
                            tempList.Add(keyValuePair.Key);
                        }
                        else if (buildingSaveData.IsUnlock(lowLevelLvUpItemIds[0]))
                        {
                            tempList.Add(keyValuePair.Key);
                        }

                    }
                    else
                    {
                        tempList.Add(keyValuePair.Key);
                    }
                }
            }

            if (tempList.Count > 0)
            {
                foreach (var id in tempList)
                {
                    // Skips ids that already have a marker in the scene or one loading.
                    if (!_eventPoints.Exists(e => e.ID == id) && _loadingIds.Add(id))//检查一下是否已经加载过了或正在加载
                    {
                        // Every marker uses the same prefab; the callback chooses its parent from
                        // the content type.
                        MyGameEntry.Resource.LoadAsset<GameObject>("Prefabs/UnlockPoint/EventPoint",
                            new LoadAssetCallbacks((assetName, asset, duration, data) =>
                            {
                                // The ID leaves the loading set before placement. If placement
                                // finds no anchor and adds nothing, a later pass can try again.
                                _loadingIds.Remove(id);
                                var type = (MyEnum.EnumContentType)contentConfigData.ContentConfigDict[id].type;
                                switch (type)
                                {
                                    case MyEnum.EnumContentType.Area:
                                        // Area markers sit under the area's eventPoint transform,
                                        // so the ID must be a key of expandBuildObjDict.
                                        var createGameObject = Instantiate(asset as GameObject,
                                            expandBuildObjDict[id].eventPoint.transform, false);
                                        // Each marker sits 0.1 units above its anchor on local Y.
                                        createGameObject.transform.localPosition = new Vector3(0, 0.1f, 0);
                                        var eventPoint = createGameObject.GetComponent<EventPoint>();
                                        eventPoint.Init(id);
                                        _eventPoints.Add(eventPoint);
                                        break;
                                    case MyEnum.EnumContentType.LvUpItem:
                                        // Upgrade items hang on the room that owns them. If that
                                        // room is not indexed, no marker is made.
                                        var roomId = contentConfigData.GetRoomID(id);
                                        if (!_idRoomDict.TryGetValue(roomId, out var room))
                                        {
                                            break;
                                        }

                                        // LvUpItem passes false to this lookup and PointItem
                                        // passes true. A missing item is logged and gets no
                                        // marker.
                                        var item = room.GetItem(false, id);
                                        if (item == null)
                                        {
                                            Log.Error("房间丢失物品：" + room.ID + " - " + id);
                                        }

                                        // An item without an EventPoint anchor gets no marker. Its
                                        // ID has already left _loadingIds, so the next pass tries
                                        // it again.
                                        if (item != null && item.EventPoint)
                                        {
                                            var createGameObject1 = Instantiate(asset as GameObject,
                                                item.EventPoint.transform, false);
                                            createGameObject1.transform.localPosition = new Vector3(0, 0.1f, 0);
                                            var eventPoint1 = createGameObject1.GetComponent<EventPoint>();
                                            eventPoint1.Init(id);
                                            _eventPoints.Add(eventPoint1);
                                        }

                                        break;
                                    case MyEnum.EnumContentType.PointItem:
                                        var roomId1 = contentConfigData.GetRoomID(id);
                                        if (!_idRoomDict.TryGetValue(roomId1, out var room1))
                                        {
                                            break;
                                        }

                                        // Same placement as upgrade items but with the true lookup
                                        // flag, and a missing item is skipped without logging.
                                        var item1 = room1.GetItem(true, id);
                                        if (item1 != null && item1.EventPoint)
                                        {
                                            var createGameObject1 = Instantiate(asset as GameObject,
                                                item1.EventPoint.transform, false);
                                            createGameObject1.transform.localPosition = new Vector3(0, 0.1f, 0);
                                            var eventPoint1 = createGameObject1.GetComponent<EventPoint>();
                                            eventPoint1.Init(id);
                                            _eventPoints.Add(eventPoint1);
                                        }

                                        break;
                                    case MyEnum.EnumContentType.Room:
                                        // Room-type content IDs must exist in _idRoomDict, because
                                        // this indexer throws otherwise.
                                        var room2 = _idRoomDict[id];
                                        if (room2.EventPoint)
                                        {
                                            var createGameObject3 = Instantiate(asset as GameObject,
                                                room2.EventPoint.transform, false);
                                            createGameObject3.transform.localPosition = new Vector3(0, 0.1f, 0);
                                            var eventPoint3 = createGameObject3.GetComponent<EventPoint>();
                                            eventPoint3.Init(id);
                                            _eventPoints.Add(eventPoint3);
                                        }

                                        break;
                                    case MyEnum.EnumContentType.Worker:
                                        // Worker markers go on the owning area's worker point.
                                        // customField holds the worker type as an integer string,
                                        // which int.Parse turns into EnumWorker.
                                        var areaId = contentConfigData.GetAreaID(id);
                                        var workerType = (MyEnum.EnumWorker)int.Parse(contentConfigData.ContentConfigDict[id].customField);
                                        var createGameObject2 = Instantiate(asset as GameObject,
                                            expandBuildObjDict[areaId].workerPointDict[workerType], false);
                                        createGameObject2.transform.localPosition = new Vector3(0, 0.1f, 0);
                                        var eventPoint2 = createGameObject2.GetComponent<EventPoint>();
                                        eventPoint2.Init(id);
                                        _eventPoints.Add(eventPoint2);
                                        break;
                                    // Other types throw inside the callback, after the ID has
                                    // already left _loadingIds.
                                    default: throw new ArgumentOutOfRangeException();
                                }
                            }), null);
                    }
                }
            }
        }
        /// <summary>
        /// 获得房间
        /// </summary>
        /// <param name="enumRoom"></param>
        /// <returns></returns>
        public List<Room> GetRoom(MyEnum.EnumRoom enumRoom)
        {
            // Filters by room kind and unlock state. With two unlocked rooms of a kind and one
            // locked, the result is the two unlocked rooms, in _idRoomDict order.
            return _idRoomDict.Values.ToList().FindAll(e => e.roomId == enumRoom && e.IsUnlock);
        }

        /// <summary>
        /// 建造房间
        /// </summary>
        public void BuildRoom()
        {
            // Unlocks at most one room per call. It takes the first config entry, in dictionary
            // order, that is a locked, indexed level-1 room whose condition-2 prerequisite is
            // unlocked. If none qualifies, nothing changes.
            var buildingSaveData = MyGameEntry.Save.GetSaveData<BuildingSaveData>();
            foreach (var keyValuePair in MyGameEntry.ConfigData.GetConfigData<ContentConfigData>().ContentConfigDict)
            {
                if (!buildingSaveData.IsUnlock(keyValuePair.Key)
                    && _idRoomDict.ContainsKey(keyValuePair.Key)
                    && keyValuePair.Value.level == 1//其他房间只能靠解锁产出
                    && keyValuePair.Value.condition == 2 && buildingSaveData.IsUnlock(keyValuePair.Value.conditionValue))
                {
                    buildingSaveData.Unlock(keyValuePair.Key);
                    _idRoomDict[keyValuePair.Key].LoadRoom();
                    // Returning here makes repeated calls build rooms one at a time.
                    return;
                }
            }
        }

        public void Expand()
        {
            // Unlocks the first locked Area entry in config order, loads its rooms and swaps its
            // objects in, without checking the area's condition. The area ID must be a key of both
            // _roomDict and expandBuildObjDict.
            var buildingSaveData = MyGameEntry.Save.GetSaveData<BuildingSaveData>();
            foreach (var keyValuePair in MyGameEntry.ConfigData.GetConfigData<ContentConfigData>().ContentConfigDict)
            {
                if (keyValuePair.Value.type == (int)MyEnum.EnumContentType.Area && !buildingSaveData.IsUnlock(keyValuePair.Key))
                {
                    buildingSaveData.Unlock(keyValuePair.Key);
                    foreach (var room in _roomDict[keyValuePair.Key])
                    {
                        room.LoadRoom();
                    }

                    GameTools.SetActiveBetter(expandBuildObjDict[keyValuePair.Key].showObj, true);
                    foreach (var hideObj in expandBuildObjDict[keyValuePair.Key].hideObjs)
                    {
                        GameTools.SetActiveBetter(hideObj, false);
                    }

                    return;
                }
            }
        }

        public void ShowAllArea()
        {
            // Shows every area except 0 and has each room show all its content, whatever the save
            // says. Nothing is written to the save.
            foreach (var keyValuePair in expandBuildObjDict)
            {
                if (keyValuePair.Key != 0)
                {
                    GameTools.SetActiveBetter(keyValuePair.Value.showObj, true);
                    foreach (var hideObj in keyValuePair.Value.hideObjs)
                    {
                        GameTools.SetActiveBetter(hideObj, false);
                    }
                }
            }

            foreach (var keyValuePair in _roomDict)
            {
                foreach (var room in keyValuePair.Value)
                {
                    room.ShowAllRoom();
                }
            }
        }

        public void ResetBuilding()
        {
            // Hides every area except 0 and restores the objects it replaces. Rooms and the save
            // are left unchanged.
            foreach (var keyValuePair in expandBuildObjDict)
            {
                if (keyValuePair.Key != 0)
                {
                    GameTools.SetActiveBetter(keyValuePair.Value.showObj, false);
                    foreach (var hideObj in keyValuePair.Value.hideObjs)
                    {
                        GameTools.SetActiveBetter(hideObj, true);
                    }
                }
            }
        }
        /// <summary>
        /// 解锁
        /// </summary>
        /// <param name="id"></param>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public void Unlock(int id)
        {
            //保存更改
            MyGameEntry.Save.GetSaveData<BuildingSaveData>().Unlock(id);

            var contentConfigData = MyGameEntry.ConfigData.GetConfigData<ContentConfigData>();
            var type = (MyEnum.EnumContentType)contentConfigData.ContentConfigDict[id].type;

            // The unlock is saved first, then only what that type affects is refreshed. An Area
            // reruns the whole LoadArea pass, and upgrade and point items reload data on the
            // owning room. A Room loads itself, and a Worker needs no scene change here.
            switch (type)
            {
                case MyEnum.EnumContentType.Worker:
                    break;
                case MyEnum.EnumContentType.Area:
                    LoadArea();//应该按区域加载房间
                    break;
                case MyEnum.EnumContentType.LvUpItem:
                    var roomId = contentConfigData.GetRoomID(id);
                    _idRoomDict[roomId].LoadFacilityData();
                    break;
                case MyEnum.EnumContentType.PointItem:
                    var roomId1 = contentConfigData.GetRoomID(id);
                    _idRoomDict[roomId1].LoadPointData();
                    break;
                case MyEnum.EnumContentType.Room:
                    _idRoomDict[id].LoadRoom();
                    break;
                // An unknown type throws after the unlock has already been saved.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        public Vector3 GetWorkerPos(int areaId, MyEnum.EnumWorker workerType)
        {
            // Both the area and the worker type must be configured, or the dictionary lookup
            // throws.
            return expandBuildObjDict[areaId].workerPointDict[workerType].position;
        }
        public EventPoint GetNearestEventPoint(Vector3 playerPosition)
        {
            // Returns null when no marker exists, so callers must check.
            if (_eventPoints.Count == 0)
            {
                return null;
            }

            // A linear scan keeps the closest marker so far, by Global.GetDistanceOnYPlane. The
            // strict comparison keeps the earlier marker on a tie: at distances 3, 2, 2 the second
            // one is returned.
            var nearest = _eventPoints[0];

            foreach (var point in _eventPoints.Skip(1))
            {
                if (Global.GetDistanceOnYPlane(nearest.transform.position, playerPosition) >
                    Global.GetDistanceOnYPlane(point.transform.position, playerPosition))
                {
                    nearest = point;
                }
            }

            return nearest;
        }

        public void RegisterGarbageCan(GarbageCan garbageCan)
        {
            if (_garbageCans == null)
            {
                _garbageCans = new List<GarbageCan>();
            }

            // A repeated registration is logged and ignored, so each can appears once.
            if (!_garbageCans.Contains(garbageCan))
            {
                _garbageCans.Add(garbageCan);
            }
            else
            {
                Log.Error("已经添加了垃圾点");
            }
        }

        public GarbageCan GetNearestGarbageCan(Vector3 playerPosition)
        {
            if (_garbageCans == null || _garbageCans.Count == 0)
            {
                return null;
            }

            // Same tie rule as GetNearestEventPoint: of equally near cans, the first one
            // registered wins.
            var nearest = _garbageCans[0];

            foreach (var point in _garbageCans.Skip(1))
            {
                if (Global.GetDistanceOnYPlane(nearest.transform.position, playerPosition) >
                    Global.GetDistanceOnYPlane(point.transform.position, playerPosition))
                {
                    nearest = point;
                }
            }

            return nearest;
        }

        public void RegisterMoneyPoint(Money money)
        {
            if (_moneyPoints == null)
            {
                _moneyPoints = new List<Money>();
            }

            // A repeated registration is logged and ignored, so each money point appears once.
            if (!_moneyPoints.Contains(money))
            {
                _moneyPoints.Add(money);
            }
            else
            {
                Log.Error("已经添加钞票点");
            }
        }

        public Money GetNearestMoneyPoint(Vector3 playerPosition)
        {
            if (_moneyPoints == null || _moneyPoints.Count == 0)
            {
                return null;
            }

            // Same linear scan and tie rule as the other nearest queries.
            var nearest = _moneyPoints[0];

            foreach (var point in _moneyPoints.Skip(1))
            {
                if (Global.GetDistanceOnYPlane(nearest.transform.position, playerPosition) >
                    Global.GetDistanceOnYPlane(point.transform.position, playerPosition))
                {
                    nearest = point;
                }
            }

            return nearest;
        }

        /// <summary>
        /// Scene references for one area, marked Serializable so its fields can be stored with
        /// expandBuildObjDict.
        /// </summary>
        [Serializable]
        public struct AreaObjs
        {
            /// <summary>
            /// 实际显示的区域
            /// </summary>
            public GameObject showObj;
            /// <summary>
            /// 需要在前置区域隐藏的
            /// </summary>
            public List<GameObject> hideObjs;
            /// <summary>
            /// 事件点的挂载父节点
            /// </summary>
            public Transform eventPoint;
            /// <summary>
            /// 员工的任务点
            /// </summary>
            public Dictionary<MyEnum.EnumWorker, Transform> workerPointDict;
        }
    }
}
