/*
 * Drives one worker character each frame through a small state machine: Idle picks a target point
 * in a room, Walk moves there with the RichAI pathfinder, and DoThing uses the point.
 * Receptionists and bunnies walk once to their counter and stay there. Waiters and movers loop:
 * they take items into a stack of up to three hand objects, then deliver them to customers or
 * empty room slots, or drop them at the nearest garbage can. OnShow must run after OnInit; it sets
 * the worker type, the level model and the start position that empty-handed workers return to.
 */
using System;
using System.Collections.Generic;
using Core.Base;
using DG.Tweening;
using MyEnum;
using Pathfinding;
using UnityEngine;
using GameMain.GameObjects;
using GameMain.GameUtility;
using GameMain.Config;
using GameMain.Managers;
using SystemManager = GameMain.Managers.SystemManager;

namespace GameMain.Entities
{
    public class EntityWorker : EntityObjBase
    {
        private RichAI _aiPath;
        private Animator _animator;
        private State _state;
        private BuildSystem _buildSystem;
        private static readonly int Speed = Animator.StringToHash("Speed");
        private GenWorkerInfo _info;
        private Room _targetRoom;
        private int _targetPointId;
        private Transform _model;
        /// <summary>
        /// Carried items in stack order; item i sits at local height i*0.3 under _handPoint, and
        /// the take logic caps the count at three.
        /// </summary>
        private List<(EnumHandObj handObjType, GameObject go)> _handObjs;
        private Transform _tr;
        private Transform _handPoint;
        private List<EntityCustomer> _waiterWillSendCustomers;//当前过去的客人
        /// <summary>
        /// Shared by waiters and movers to choose between taking, delivering and discarding;
        /// Default only lasts from OnShow until the first Idle pass sets Take.
        /// </summary>
        private WaiterState _waiterState;
        private Vector3 _initPos;
        /// <summary>
        /// Countdown between successive pickups at a take point; it starts at zero, so the first
        /// pickup is immediate.
        /// </summary>
        private float _timer;
        /// <summary>
        /// Mover delivery queue of (room, point id) slots, in the order they were gathered.
        /// </summary>
        private List<(Room, int)> _targetIds;

        protected internal override void OnInit(object userData)//必须调用第一次
        {
            base.OnInit(userData);
            // Components and lists are created once here, and OnShow reuses them each time the
            // entity is shown.
            _aiPath = GetComponent<RichAI>();
            _buildSystem = SystemManager.GetSystem<BuildSystem>();
            _handObjs = new List<(EnumHandObj handObjType, GameObject go)>();
            _tr = transform;
            _waiterWillSendCustomers = new List<EntityCustomer>();
            _targetIds = new List<(Room, int)>();
        }

        protected internal override void OnShow(object userData)
        {
            base.OnShow(userData);
            _state = State.Idle;
            // The cast throws if userData is not a GenWorkerInfo.
            _info = (GenWorkerInfo) userData;
            _waiterState = WaiterState.Default;
            // Only the child whose name equals the worker type's enum name stays active and
            // becomes _model.
            foreach (Transform _tran in transform)
            {
                if (_tran.name != _info.workerType.ToString())
                {
                    _tran.gameObject.SetActiveBetter(false);
                    continue;
                }

                _tran.gameObject.SetActiveBetter(true);
                _model = _tran;
            }

            UpdateModel();
            var areaId = MyGameEntry.ConfigData.GetConfigData<ContentConfigData>().GetAreaID(_info.contentId);
            var pos = SystemManager.GetSystem<BuildSystem>().GetWorkerPos(areaId, _info.workerType);
            // _initPos is where idle waiters and movers walk back to when their hands are empty.
            _initPos = transform.position = pos;
        }

        //更新模型
        private void UpdateModel()
        {
            // Level is 1-based: level 1 selects index 0 of the type's prefab list.
            var levelModel = SystemManager.GetSystem<GameSystem>().WorkerPrefabDic[_info.workerType][_info.level - 1];
            bool isFound = false;
            // A model already instantiated under the prefab's name is reused, and every other
            // level model is hidden.
            foreach (Transform tr in _model)
            {
                if (tr.name.Equals(levelModel.name))
                {
                    tr.gameObject.SetActiveBetter(true);
                    _animator = tr.GetComponentInChildren<Animator>();
                    // _handPoint is the right-hand bone node that carried objects are parented to.
                    _handPoint = tr.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/DJ");
                    isFound = true;
                }
                else
                {
                    tr.gameObject.SetActiveBetter(false);
                }
            }

            if (!isFound)
            {
                // The first time a level is used, its prefab is instantiated and renamed to the
                // prefab name, so the name match above finds it next time.
                var go = Instantiate(levelModel, _model);
                go.name = levelModel.name;
                go.transform.localPosition = Vector3.zero;
                _animator = go.GetComponentInChildren<Animator>();
                _handPoint = go.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/DJ");
            }
        }

        protected internal override void OnHide(bool isShutdown, object userData)
        {
            base.OnHide(isShutdown, userData);
        }

        private void SearchPointAndWalk(int pointId)
        {
            // Reuses the current _targetRoom, so the caller must already have set it to the room
            // that owns pointId.
            _targetPointId = pointId;
            var tfm = _targetRoom.GetPointById(pointId);
            WalkToDestination(tfm.position);
        }

        private void SearchPointAndWalk(EnumRoom enumRoom, EnumWorkerPoint enumWorkerPoint, EnumHandObj handObj)
        {
            // Always takes the first room of the given type from the build system.
            _targetRoom = _buildSystem.GetRoom(enumRoom)[0];
            var targetPointId = _targetRoom.GetWorkerPointIDs(enumWorkerPoint, handObj);
            _targetPointId = targetPointId;
            var tfm = _targetRoom.GetPointById(targetPointId);
            WalkToDestination(tfm.position);
        }
        
        private void SearchPointAndWalk(EnumRoom enumRoom, EnumWorkerPoint enumWorkerPoint)
        {
            _targetRoom = _buildSystem.GetRoom(enumRoom)[0];
            // Only the first point id is used; if the room has none, nothing happens and the state
            // stays Idle, so the search repeats next frame.
            foreach (var i in _targetRoom.GetWorkerPointIDs(enumWorkerPoint))
            {
                _targetPointId = i;
                var tfm = _targetRoom.GetPointById(i);
                WalkToDestination(tfm.position);
                break;
            }
        }

        //服务员走路
        private void PassPointAndUse()
        {
            // Waiters and movers count as arrived within 0.7 units on the horizontal plane and are
            // not snapped, so they use the point while still slightly off it.
            if (_tr.position.GetDistanceOnYPlane(_aiPath.destination) <= 0.7f)
            {
                _targetRoom.Use(_targetPointId, gameObject);
                _state = State.DoThing;
                SetWalkAnimateSpeed(0);
            }
            else
            {
                SetWalkAnimateSpeed();
            }
        }

        //一般工人走路
        private void ReachPointAndUse()
        {
            // Counter workers wait for the pathfinder's arrival flag, then snap to the point's
            // position and facing and switch off searching and moving, so the AI does not pull
            // them away while they work.
            if (_aiPath.reachedDestination)
            {
                _targetRoom.Use(_targetPointId, gameObject);
                var tfm = _targetRoom.GetPointById(_targetPointId);
                transform.position = tfm.position;
                transform.rotation = Quaternion.LookRotation(tfm.forward);
                _state = State.DoThing;
                SetWalkAnimateSpeed(0);
                _aiPath.canSearch = false;
                _aiPath.canMove = false;
            }
            else
            {
                SetWalkAnimateSpeed();
            }
        }

        protected internal override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
            // While discarding, held objects are destroyed as soon as the worker stands inside the
            // nearest can's drop point.
            if (_waiterState == WaiterState.Throw && _handObjs.Count > 0)
            {
                var can = _buildSystem.GetNearestGarbageCan(_tr.position);
                if (can && can.IsInPoint(_tr))
                {
                    foreach (var handObj in _handObjs)
                    {
                        Destroy(handObj.go);
                    }

                    _handObjs.Clear();
                }
            }
            
            // Swaps the paired animator states ZOU/BZZUO and DAIJI/BZDAIJI, so the carrying
            // variant plays whenever anything is held.
            if (_handObjs.Count > 0)
            {
                if (_animator.GetCurrentAnimatorStateInfo(0).IsName("ZOU"))
                {
                    _animator.Play("BZZUO");
                }
                else if (_animator.GetCurrentAnimatorStateInfo(0).IsName("DAIJI"))
                {
                    _animator.Play("BZDAIJI");
                }
            }
            else
            {
                if (_animator.GetCurrentAnimatorStateInfo(0).IsName("BZZUO"))
                {
                    _animator.Play("ZOU");
                }
                else if (_animator.GetCurrentAnimatorStateInfo(0).IsName("BZDAIJI"))
                {
                    _animator.Play("DAIJI");
                }
            }
            switch (_info.workerType)
            {
                //前台
                case EnumWorker.Receptionist:
                    switch (_state)
                    {
                        // Once at the counter the receptionist stays in DoThing; nothing here
                        // returns it to Idle.
                        case State.DoThing:
                            break;
                        case State.Idle:
                            SearchPointAndWalk(EnumRoom.Hall, EnumWorkerPoint.Counter);
                            break;
                        case State.Walk:
                            ReachPointAndUse();
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    break;
                //服务员
                case EnumWorker.Waiter:
                    switch (_state)
                    {
                        case State.Idle:
                            _waiterWillSendCustomers.RemoveAll(e => e.WantHandObj == EnumHandObj.None);//已经被别人送过了
                            // Takes another order only in Take mode with fewer than three assigned
                            // customers and fewer than three held items, and only while the global
                            // waiting list has someone beyond those already assigned.
                            if (_waiterState == WaiterState.Take &&
                                _waiterWillSendCustomers.Count < 3 &&
                                EntityUtils.waitingFoodCustomer.Count > _waiterWillSendCustomers.Count &&
                                _handObjs.Count < 3)
                            {
                                _waiterState = WaiterState.Take;
                                // Picks the waiting customer at the index equal to the assigned
                                // count: with one assigned and three waiting it takes
                                // waitingFoodCustomer[1], so earlier entries are treated as this
                                // waiter's.
                                var targetCustomer = EntityUtils.waitingFoodCustomer[_waiterWillSendCustomers.Count];
                                _waiterWillSendCustomers.Add(targetCustomer);
                                // Walks to the dining-room take point for the item that customer
                                // wants; this also makes the dining room the _targetRoom that
                                // later deliveries by point id depend on.
                                SearchPointAndWalk(EnumRoom.Dining, EnumWorkerPoint.DiningTable, targetCustomer.WantHandObj);
                            }
                            else if (_handObjs.Count > 0)
                            {
                                // Delivery first prefers an already assigned customer who wants a
                                // held item type, then any waiting customer, and only then falls
                                // back to discarding.
                                bool isSearchSuccess = false;
                                foreach (var handObj in _handObjs)
                                {
                                    var customer = _waiterWillSendCustomers.Find(e=>e.WantHandObj == handObj.handObjType);
                                    if (customer)
                                    {
                                        SearchPointAndWalk(customer.TargetPointId);
                                        _waiterState = WaiterState.Put;
                                        isSearchSuccess = true;
                                        break;
                                    }
                                }

                                if (!isSearchSuccess)
                                {
                                    foreach (var handObj in _handObjs)
                                    {
                                        var customer = EntityUtils.waitingFoodCustomer.Find(e => e.WantHandObj == handObj.handObjType);
                                        if (customer)
                                        {
                                            _waiterWillSendCustomers.Add(customer);
                                            SearchPointAndWalk(customer.TargetPointId);
                                            _waiterState = WaiterState.Put;
                                            isSearchSuccess = true;
                                            break;
                                        }
                                    }
                                }

                                if (!isSearchSuccess)
                                {
                                    // The walk to the can leaves the state at Idle, so this branch
                                    // reruns every frame; the destination check avoids restarting
                                    // the path search each time.
                                    _waiterState = WaiterState.Throw;
                                    var can = SystemManager.GetSystem<BuildSystem>().GetNearestGarbageCan(_tr.position);
                                    var pos = can.PointPos;
                                    if (_aiPath.destination != pos)
                                    {
                                        WalkToDestination(pos, false);
                                    }
                                }
                                SetWalkAnimateSpeed();
                            }
                            else
                            {
                                // Empty hands reset the mode to Take and send the waiter back to
                                // its start position, again without leaving Idle.
                                _waiterState = WaiterState.Take;
                                if (_aiPath.destination != _initPos)
                                {
                                    WalkToDestination(_initPos, false);
                                }
                                SetWalkAnimateSpeed();
                            }
                            break;
                        case State.Walk:
                            PassPointAndUse();
                            break;
                        // The mode chosen in Idle decides whether arrival means picking up or
                        // putting down; Throw and Default do nothing here.
                        case State.DoThing:
                            switch (_waiterState)
                            {
                                case WaiterState.Take:
                                    WorkerPointTakeThingLogic();
                                    break;
                                case WaiterState.Put:
                                    WorkerPointPutThingLogic(true);
                                    break;
                            }
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    break;
                case EnumWorker.Mover:
                    switch (_state)
                    {
                        case State.Idle:
                            // Slots that have since been filled are dropped only while in Take
                            // mode with empty hands, so a trip already in progress keeps its list.
                            if (_waiterState == WaiterState.Take && _handObjs.Count == 0)
                            {
                                _targetIds.RemoveAll(e => !e.Item1.ItemObjIsEmpty(e.Item2));
                            }

                            //只有搬运工空闲时才会触发，重置搬运目标点，每次只带回一种物品，物品量和目标点量如果不相等会出问题
                            if (_targetIds.Count == 0 || (_targetIds.Count < 3 && _waiterState == WaiterState.Take && _handObjs.Count == 0))
                            {
                                // The list is rebuilt from scratch: drink slots in every sale room
                                // first, then towel slots in every spa.
                                _targetIds.Clear();
                                GetTargetPointIds(EnumRoom.SaleRoom, EnumWorkerPoint.PutDrinking);
                                GetTargetPointIds(EnumRoom.Spa, EnumWorkerPoint.PutTowel);
                                
                            }
                            // Each target entry stands for one item to carry; with h items held,
                            // entry h decides the next pickup. One empty spa slot, listed three
                            // times, therefore yields three towel pickups before delivery.
                            if (_waiterState == WaiterState.Take &&  _handObjs.Count < 3 &&
                                _targetIds.Count > _handObjs.Count)
                            {
                                _waiterState = WaiterState.Take;
                                switch (_targetIds[_handObjs.Count].Item1.roomId)
                                {
                                    //搬运饮料
                                    case EnumRoom.SaleRoom:
                                        SearchPointAndWalk(EnumRoom.UtilityRoom,EnumWorkerPoint.TakeDrinking);
                                        break;
                                    //搬运毛巾
                                    case EnumRoom.Spa:
                                        SearchPointAndWalk(EnumRoom.UtilityRoom,EnumWorkerPoint.TakeTowel);
                                        break;
                                }
                            }
                            else if (_handObjs.Count > 0)
                            {
                                // The first pass works on the queue head: a filled head slot is
                                // dropped, an empty one that does not need the current held type
                                // is kept while the next held item is tried, and a match is
                                // claimed and removed.
                                bool isSearchSuccess = false;
                                if (_targetIds.Count > 0)
                                {
                                    foreach (var handObj in _handObjs)
                                    {
                                        if (_targetIds.Count == 0)
                                        {
                                            break;
                                        }
                                        if (_targetIds[0].Item1.ItemObjIsEmpty(_targetIds[0].Item2))
                                        {
                                            if (!_targetIds[0].Item1.IsNeedObj(_targetIds[0].Item2,  handObj.handObjType))
                                            {
                                                continue;
                                            }
                                            _targetRoom = _targetIds[0].Item1;
                                            SearchPointAndWalk(_targetIds[0].Item2);
                                            _waiterState = WaiterState.Put;
                                            isSearchSuccess = true;
                                            _targetIds.RemoveAt(0);
                                            break;
                                        }

                                        _targetIds.RemoveAt(0);
                                    }
                                }
                                if(!isSearchSuccess)
                                {
                                    foreach (var handObj in _handObjs)
                                    {
                                        // Find on a list of value tuples returns (null, 0) when
                                        // nothing matches, hence the null check on Item1.
                                        var targetPointIdInfo = _targetIds.Find(e => e.Item1.ItemObjIsEmpty(e.Item2) && e.Item1.IsNeedObj(e.Item2, handObj.handObjType));
                                        if (targetPointIdInfo.Item1 != null)
                                        {
                                            _targetRoom = targetPointIdInfo.Item1;
                                            SearchPointAndWalk(targetPointIdInfo.Item2);
                                            _waiterState = WaiterState.Put;
                                            _targetIds.Remove(targetPointIdInfo);
                                            break;
                                        }
                                        else
                                        {
                                            // A held item with no target sets Throw and heads for
                                            // the can, but a later held item that does find a
                                            // target overrides this within the same loop.
                                            _waiterState = WaiterState.Throw;
                                            var can = SystemManager.GetSystem<BuildSystem>().GetNearestGarbageCan(_tr.position);
                                            var pos = can.PointPos;
                                            if (_aiPath.destination != pos)
                                            {
                                                WalkToDestination(pos, false);
                                            }
                                        }
                                    }
                                }
                                SetWalkAnimateSpeed();
                            }
                            else
                            {
                                _waiterState = WaiterState.Take;
                                if (_aiPath.destination != _initPos)
                                {
                                    WalkToDestination(_initPos, false);
                                }
                                SetWalkAnimateSpeed();
                            }

                            break;
                        case State.Walk:
                            PassPointAndUse();
                            break;
                        case State.DoThing:
                            switch (_waiterState)
                            {
                                case WaiterState.Take:
                                    WorkerPointTakeThingLogic();
                                    break;
                                case WaiterState.Put:
                                    WorkerPointPutThingLogic(false);
                                    break;
                            }
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    break;
                case EnumWorker.Bunny:
                    switch (_state)
                    {
                        case State.DoThing:
                            break;
                        case State.Idle:
                            SearchPointAndWalk(EnumRoom.Bar, EnumWorkerPoint.BarCounter);
                            break;
                        case State.Walk:
                            ReachPointAndUse();
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    break;
                // Cleaners and parkers have no per-frame behaviour here; any other worker type
                // throws.
                case EnumWorker.Cleaner:
                case EnumWorker.Parker:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Appends every currently empty point of the given kind in every room of that type; spa
        /// points are added three times, one entry per towel to fetch.
        /// </summary>
        private void GetTargetPointIds(EnumRoom roomId, EnumWorkerPoint workerPoint)
        {
            var rooms = _buildSystem.GetRoom(roomId);
            foreach (var room in rooms)
            {
                foreach (var targetPointId in room.GetWorkerPointIDs(workerPoint))
                {
                    if (room.ItemObjIsEmpty(targetPointId))
                    {
                        if (roomId == EnumRoom.Spa)
                        {
                            _targetIds.Add((room, targetPointId));
                            _targetIds.Add((room, targetPointId));
                            _targetIds.Add((room, targetPointId));
                        }
                        else
                        {
                            _targetIds.Add((room, targetPointId));
                        }
                    }
                }
            }
        }

        //到达点执行放置操作
        private void WorkerPointPutThingLogic(bool isNeedCustomer)
        {
            // id is the slot paired with the arrival point; the item is placed there, and its use
            // and fill state is what gets checked.
            int id = _targetRoom.GetWaitForPointId(_targetPointId);
            if (isNeedCustomer)
            {
                // With no assigned customers it returns without changing state, so it runs again
                // next frame while still in DoThing.
                if (_waiterWillSendCustomers.Count == 0)
                {
                    return;
                }
                // Prefers the customer seated at this point, otherwise the oldest assignment;
                // customers already served (wanting None) are skipped by taking the next one in
                // the list.
                var customer = _waiterWillSendCustomers.Find(e => e.TargetPointId == _targetPointId) ?? _waiterWillSendCustomers[0];
                _waiterWillSendCustomers.Remove(customer);
                while (customer.WantHandObj == EnumHandObj.None && _waiterWillSendCustomers.Count > 0)
                {
                    if (_waiterWillSendCustomers.Count > 0)
                    {
                        customer = _waiterWillSendCustomers[0];
                        _waiterWillSendCustomers.RemoveAt(0);
                    }
                    else
                    {
                        customer = null;
                        break;
                    }
                }

                // Hands over only if the customer still wants something and the slot is free; when
                // the wanted item is not held, Find returns a default tuple with a null object and
                // nothing moves.
                if (customer && customer.WantHandObj != EnumHandObj.None && !_targetRoom.IsUsing(id))
                {
                    var handObj = _handObjs.Find(e => e.handObjType == customer.WantHandObj);
                    if (handObj.go != null)
                    {
                        _handObjs.Remove(handObj);
                        handObj.go.transform.SetParent(_targetRoom.transform);
                        var point = _targetRoom.GetPointById(id);
                        // The item is reparented to the room, tweened over 0.5 s to the slot and
                        // then registered as using it.
                        handObj.go.transform.DOMove(point.position, 0.5f);
                        handObj.go.transform.rotation = Quaternion.LookRotation(point.forward);
                        _targetRoom.Use(id, handObj.go);
                        // The remaining items are restacked from the bottom: index 0 at height 0,
                        // index 1 at 0.3, index 2 at 0.6.
                        for (int i = 0; i < _handObjs.Count; i++)
                        {
                            _handObjs[i].go.transform.localPosition = new Vector3(0, i * 0.3f, 0);
                        }
                    }
                }

                // More assigned customers chain straight into another walk; otherwise Idle picks
                // the next job.
                if (_waiterWillSendCustomers.Count > 0)
                {
                    var nextCustomer = _waiterWillSendCustomers[0];
                    SearchPointAndWalk(nextCustomer.TargetPointId);
                }
                else
                {
                    _state = State.Idle;
                }
            }
            else//非服务员
            {
                // Mover path: matching held items are dropped one at a time, each destroyed and
                // added to the slot's count, until the slot is full or no held item matches the
                // point's type.
                var handObj = _handObjs.Find(e => e.handObjType == _targetRoom.GetWorkerPointHandObjType(_targetPointId));
                while (!_targetRoom.ItemObjIsFull(id) && handObj.go)
                {
                    if (handObj.go != null)
                    {
                        _handObjs.Remove(handObj);
                        Destroy(handObj.go);
                        _targetRoom.AddItemObj(_targetPointId);
                    }
                    for (int i = 0; i < _handObjs.Count; i++)
                    {
                        _handObjs[i].go.transform.localPosition = new Vector3(0, i * 0.3f, 0);
                    }
                    handObj = _handObjs.Find(e => e.handObjType == _targetRoom.GetWorkerPointHandObjType(_targetPointId));
                }

                _state = State.Idle;
            }
        }

        private void SetWalkAnimateSpeed(float speed = -1)
        {
            // -1 means use the pathfinder's current speed.
            if(speed == -1)
            {
                speed = _aiPath.velocity.magnitude;
            }
            _animator.SetFloat(Speed, speed);
            // Playback speed is speed/1.5 but never below 1: speed 3 gives 2, while speed 0 or 1
            // gives 1, because Clamp returns the minimum when the value is under it.
            _animator.speed = Mathf.Clamp(speed / 1.5f, 1, speed / 1.5f);
        }

        private void WalkToDestination(Vector3 pos, bool isChangeState = true)
        {
            _aiPath.canMove = true;
            _aiPath.canSearch = true;
            // The target is snapped to the nearest navigation graph node so the path ends on
            // walkable ground.
            var nearPoint = AstarPath.active.GetNearest(pos).position;
            // Within endReachedDistance the previous destination is kept and no search starts.
            if (_tr.position.GetDistanceOnYPlane(nearPoint) > _aiPath.endReachedDistance)
            {
                _aiPath.destination = nearPoint;
                _aiPath.SearchPath();
            }

            // Passing false keeps the caller in Idle so it decides again every frame, as the home
            // and garbage-can walks do.
            if (isChangeState)
            {
                _state = State.Walk;
            }
        }

        public bool Contains(int id)
        {
            // True when id is among the worker ids configured for this worker's current content
            // id.
            var workerIds = MyGameEntry.ConfigData.GetConfigData<ContentConfigData>().GetAllWorkerId(_info.contentId);
            return workerIds.Contains(id);
        }

        public void UpdateInfo(int id)
        {
            // The indexer throws if id is not in ContentConfigDict; area and type carry over,
            // while content id and level come from the config before the level model is swapped.
            var configData = MyGameEntry.ConfigData.GetConfigData<ContentConfigData>().ContentConfigDict[id];
            _info = new GenWorkerInfo()
            {
                contentId = configData.id,
                areaID = _info.areaID,
                workerType = _info.workerType,
                level = configData.level
            };
            UpdateModel();
        }

        private void WorkerPointTakeThingLogic()
        {
            SetWalkAnimateSpeed();
            // A full three-item stack ends the pickup and lets Idle move on to delivery.
            if (_handObjs.Count >= 3)
            {
                _state = State.Idle;
                return;
            }

            // One item per 0.5 s: after each spawn the worker returns to Idle, which walks to the
            // same point again, and the timer carries over between visits.
            _timer -= Time.deltaTime;
            if (_timer <= 0)
            {
                _timer = 0.5f;
                var handObjType = _targetRoom.GetWorkerPointHandObjType(_targetPointId);
                var go = Instantiate(SystemManager.GetSystem<GameSystem>().GetHandObjPrefab(handObjType), _handPoint);
                go.transform.position = _targetRoom.GetItemByPointId(_targetPointId).transform.position;
                // The local height overrides the world position just set and places the new item
                // on top of the stack.
                go.transform.localPosition = new Vector3(0, 0.3f * _handObjs.Count, 0);
                _handObjs.Add((handObjType, go));
                _state = State.Idle;
            }   
        }

        /// <summary>
        /// Passed as userData to OnShow; level is 1-based.
        /// </summary>
        public struct GenWorkerInfo
        {
            public int contentId;
            public EnumWorker workerType;
            public int areaID;
            public int level;
        }

        private enum State
        {
            Idle = 0,
            Walk = 1,
            DoThing = 2,
        }

        /// <summary>
        /// Mode shared by waiters and movers; Throw means carrying items nobody needs toward a
        /// garbage can.
        /// </summary>
        private enum WaiterState
        {
            Default = 0,
            Take = 1,
            Put = 2,
            Throw = 3,
        }
    }
}
