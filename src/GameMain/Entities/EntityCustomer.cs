/*
 * Drives one reused customer entity through a chain of hotel stages, advanced once per frame in
 * OnUpdate: pay at the hall, eat, drink from a vending machine, spa, bar, sleep, then leave. Each
 * stage skips ahead when its room is missing, its queue is full or it has no free point. A stage
 * picks a room and point, then either queues through QueueInRoomAndIsFirst or walks straight to
 * the point through WalkAndDoLogic, with CheckDestination and WalkToDestination steering the
 * RichAI agent. On arrival ReachedAction pins the customer to the point, and DoLogic or
 * DoLogicInRoom count a timer down before paying, releasing bookings and moving on. Stage progress
 * lives in shared fields that ClearTarget resets, while _target alone carries the next stage
 * across that reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Base;
using GameMain.GameObjects;
using GameMain.GameUtility;
using GameMain.Managers;
using GameMain.Save;
using MyEnum;
using Pathfinding;
using UnityEngine;
using UnityGameFramework.Runtime;
using UnityGameFramework.Runtime.Extensions;

namespace GameMain.Entities
{
    public class EntityCustomer : EntityObjBase
    {
        /// <summary>
        /// Movement phase within a stage: Idle means no walk has been issued for the current
        /// destination, Walk means a path was requested, and DoThing means the customer is at its
        /// point or at the queue head acting.
        /// </summary>
        private enum State
        {
            Idle,
            Walk,
            DoThing
        }

        /// <summary>
        /// Stages in the order OnUpdate moves through them; Leave ends with the entity hidden.
        /// </summary>
        private enum TargetEnum
        {
            Pay,
            Eat,
            Sleep,
            Drink,
            Bar,
            Spa,
            Leave
        }

        /// <summary>
        /// Animator parameter hashed once, so the per-frame SetFloat call does not hash the name
        /// each time.
        /// </summary>
        private static readonly int Speed = Animator.StringToHash("Speed");
        private static readonly int ActionEnd = Animator.StringToHash("ActionEnd");

        private Transform _tr;
        private RichAI _aiPath;
        private Animator _animator;
        /// <summary>
        /// Current stage; ClearTarget leaves it untouched, so callers set it after clearing to
        /// choose the next stage.
        /// </summary>
        private TargetEnum _target;
        private State _state;
        private BuildSystem _buildSystem;

        /// <summary>
        /// Seconds spent in the current action, advanced by DoLogic and DoLogicInRoom and reset to
        /// 0 once their time is reached.
        /// </summary>
        private float _timer;

        private Room _targetRoom;
        /// <summary>
        /// Point id inside _targetRoom, or -1 when no free point was found.
        /// </summary>
        private int _targetPointId;
        /// <summary>
        /// Ordered point types that a stage visits in one room, such as towel rack then spa pool,
        /// with _targetItemTypeIdx as the position in it; ClearTarget empties it and each stage
        /// rebuilds it when it finds it empty.
        /// </summary>
        private List<MyEnum.EnumCustomerPoint> _targetItemTypeList;
        private int _targetItemTypeIdx;

        /// <summary>
        /// _model is the instantiated character; _normalModel and _showerModel are two of its
        /// children toggled by ChangeClothState.
        /// </summary>
        private GameObject _model;
        private GameObject _normalModel;
        private GameObject _showerModel;

        #region get set

        public int TargetPointId
        {
            get => _targetPointId;
        }
        
        /// <summary>
        /// Food this customer is waiting to be served in the Eat stage; Default whenever it is not
        /// waiting.
        /// </summary>
        public MyEnum.EnumHandObj WantHandObj { get; private set; }

        #endregion

        #region framwork

        /// <summary>
        /// Caches components and systems once per entity; the list is created here and only cleared
        /// afterwards, since the same object can be shown again.
        /// </summary>
        protected internal override void OnInit(object userData)
        {
            base.OnInit(userData);
            _timer = 0;
            _tr = transform;
            _aiPath = GetComponent<RichAI>();
            _buildSystem = SystemManager.GetSystem<BuildSystem>();
            _targetItemTypeList = new List<EnumCustomerPoint>();
        }

        /// <summary>
        /// Each show starts a fresh visit at the Pay stage. A model left from an earlier show is
        /// destroyed and a random one is instantiated as a child; it must contain both named
        /// children, or Find returns null and the gameObject access throws.
        /// </summary>
        protected internal override void OnShow(object userData)
        {
            base.OnShow(userData);
            _target = TargetEnum.Pay;
            _state = State.Idle;
            ClearTarget();
            if (_model)
            {
                Destroy(_model);
            }

            _model = Instantiate(SystemManager.GetSystem<GameSystem>().GetRandomModel(), _tr);
            _normalModel = _model.transform.Find("正常状态").gameObject;
            _showerModel = _model.transform.Find("洗澡状态").gameObject;
            GameTools.SetActiveBetter(_normalModel.gameObject, true);
            GameTools.SetActiveBetter(_showerModel.gameObject, false);
            _animator = _model.GetComponent<Animator>();
        }

        /// <summary>
        /// Resets stage progress so a reused entity starts clean.
        /// </summary>
        protected internal override void OnHide(bool isShutdown, object userData)
        {
            base.OnHide(isShutdown, userData);
            ClearTarget();
        }

        /// <summary>
        /// Resets the movement state, room, point (to -1), timer, item list and index, and wanted
        /// food, but not _target.
        /// </summary>
        private void ClearTarget()
        {
            _state = State.Idle;
            _targetRoom = null;
            _targetPointId = -1;
            _timer = 0;
            _targetItemTypeList.Clear();
            _targetItemTypeIdx = 0;
            WantHandObj = MyEnum.EnumHandObj.Default;
        }

        #endregion

        /// <summary>
        /// Handles one frame of queueing at _targetRoom and returns true only while the customer
        /// stands at the head of the queue. When not yet queued it joins if there is space, booking
        /// the room when isUseRoom is set. A full queue or a room with no queue drops the stage and
        /// sets _target to nextTarget. When already queued it walks to its current slot whenever
        /// Idle and faces along the queue while waiting.
        /// </summary>
        private bool QueueInRoomAndIsFirst(bool isUseRoom, TargetEnum nextTarget)
        {
            if (!_targetRoom.IsHaveQueue)
            {
                Log.Error($"房间没有排队点却要排队：{_targetRoom.roomId}");
                ClearTarget();
                _target = nextTarget;
                return false;
            }

            if (_targetRoom.Queue.InQueue(this))
            {
                // Walks only from Idle, so a path already in progress is not restarted every
                // frame.
                if (_state == State.Idle)
                {
                    CheckDestination(true, false, false, false);
                }

                SetWalkAnimateSpeed();
                if (_aiPath.reachedDestination)
                {
                    // Returning to Idle makes the next frame query the slot again through the
                    // branch above, which is how the customer steps forward as the queue shortens.
                    _state = State.Idle;
                    if (_targetRoom.Queue.IsFirstCustomer(this))
                    {
                        return true;
                    }

                    _tr.rotation = Quaternion.LookRotation(_targetRoom.Queue.GetQueueForward(this));
                }
            }
            else
            {
                if (!_targetRoom.Queue.IsQueueFull())
                {
                    if (_state == State.Idle)
                    {
                        // Joining returns the slot position and switches the state to Walk, so
                        // this runs once per join.
                        CheckDestination(true, true, false, isUseRoom);
                    }
                }
                else
                {
                    ClearTarget();
                    _target = nextTarget;
                }
            }

            return false;
        }

        /// <summary>
        /// Walk-then-act step for the point already in _targetPointId. From Idle it books the
        /// point, and the room when isUseRoom is set, starts walking and returns. While moving it
        /// syncs the walk animation. Once stopped or arrived, reachAction runs once, because the
        /// reach actions passed here call ReachedAction, which leaves Walk for DoThing. logicAction
        /// then runs on that same frame and every frame after it.
        /// </summary>
        private void WalkAndDoLogic(bool isUseRoom, Action reachAction, Action logicAction)
        {
            if (_state == State.Idle)
            {
                CheckDestination(false, false, true, isUseRoom);
                return;
            }

            // ReachedAction turns canMove off, so after arrival this test stays false whatever
            // reachedDestination reports.
            if (_aiPath.canMove && !_aiPath.reachedDestination)
            {
                SetWalkAnimateSpeed();
            }
            else
            {
                if (_state == State.Walk)
                {
                    reachAction();
                }

                logicAction();
            }
        }

        /// <summary>
        /// Runs the current stage each frame; each case chooses a room and point when _targetRoom
        /// is null, which is the case right after ClearTarget.
        /// </summary>
        protected internal override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
            switch (_target)
            {
                // Pay: queue in the first hall room, and leave if the queue is full. At the head,
                // the customer waits until the dining room has an idle food table and the hall
                // counter worker point is in use, then pays after 2 seconds and goes on to Eat.
                case TargetEnum.Pay:
                    if (_targetRoom == null)
                    {
                        _targetRoom = _buildSystem.GetRoom(MyEnum.EnumRoom.Hall)[0];
                    }

                    if (QueueInRoomAndIsFirst(false, TargetEnum.Leave))
                    {
                        // DoThing makes the next queue check skip asking for a slot again; that
                        // check sets Idle on arrival, so this assignment repeats every frame at
                        // the head.
                        _state = State.DoThing;
                        if (_buildSystem.GetRoom(EnumRoom.Dining)[0]
                                .GetIdleRandomCustomerPoint(MyEnum.EnumCustomerPoint.FoodTable) != -1)
                        {
                            _targetPointId = _targetRoom.GetWorkerPointIDs(MyEnum.EnumWorkerPoint.Counter)[0];
                            if (_targetRoom.IsUsing(_targetPointId))
                            {
                                // With isQueue true, DoLogic takes the customer out of the hall
                                // queue, and the counter id serves as the point passed to
                                // AddMoney.
                                DoLogic(2, TargetEnum.Eat, 100, true, false, false, false);
                            }
                            else
                            {
                                // The counter is not in use yet, so the customer keeps facing
                                // along the queue.
                                _tr.rotation = Quaternion.LookRotation(_targetRoom.Queue.GetQueueForward(this));
                            }
                        }
                    }

                    break;
                // Eat: pick a random idle food table in the first dining room, or skip to Drink if
                // none is free.
                case TargetEnum.Eat:
                    if (_targetRoom == null)
                    {
                        _targetRoom = _buildSystem.GetRoom(MyEnum.EnumRoom.Dining)[0];
                        _targetPointId = _targetRoom
                            .GetIdleRandomCustomerPoint(MyEnum.EnumCustomerPoint.FoodTable);
                    }

                    if (_targetPointId == -1)
                    {
                        ClearTarget();
                        _target = TargetEnum.Drink;
                    }
                    else
                    {
                        WalkAndDoLogic(false, () =>
                        {
                            // Plays the point's wait action rather than its use action until food
                            // arrives.
                            ReachedAction(true);

                            //随机出现一个欲望食物
                            List<MyEnum.EnumHandObj> foodList = _targetRoom.GetFoodMenu();
                            // Picks a random dish from the room's menu, shows it as an icon 2
                            // units above the customer and registers the customer in the
                            // EntityUtils waiting list.
                            WantHandObj = foodList.Random();
                            SystemManager.GetSystem<EffectSystem>()
                                .AddWantIcon(WantHandObj, _tr, new Vector3(0, 2, 0));
                            EntityUtils.AddWaitingFoodCustomer(this);
                            Log.Debug($"俺想吃:{WantHandObj}");
                        }, () =>
                        {
                            // Polls each frame until an object is placed on the wait-for point. On
                            // the first such frame the request is withdrawn, and the non-Default
                            // check makes that happen only once.
                            if (_targetRoom.GetWaitForPointUsingObject(_targetPointId))
                            {
                                if (WantHandObj != MyEnum.EnumHandObj.Default)
                                {
                                    WantHandObj = MyEnum.EnumHandObj.Default;
                                    EntityUtils.RemoveWaitingFoodCustomer(this);
                                    SystemManager.GetSystem<EffectSystem>().HideWantIcon(_tr);
                                }

                                // Switches from the wait animation to the use animation only while
                                // the wait animation is current, so later frames do not restart
                                // it.
                                if (_animator.GetCurrentAnimatorStateInfo(0)
                                    .IsName(_targetRoom.GetPointWaitActionById(_targetPointId)))
                                {
                                    _animator.Play(_targetRoom.GetPointUseActionById(_targetPointId));
                                }

                                //DoAction直接给钱
                                DoLogic(5, TargetEnum.Drink, 100, false, true, true, true);
                            }
                        });
                    }

                    break;
                // Drink: pick the sale room with the fewest customers, keeping the earlier room on
                // a tie; for example, counts 3, 1, 1 pick the second room. With no sale room the
                // stage skips to Spa.
                case TargetEnum.Drink:
                    if (_targetRoom == null)
                    {
                        List<Room> rooms = _buildSystem.GetRoom(MyEnum.EnumRoom.SaleRoom);
                        if (rooms.Count > 0)
                        {
                            _targetRoom = rooms[0];
                            foreach (Room room in rooms.Skip(1))
                            {
                                if (_targetRoom.UsedCustomerCount > room.UsedCustomerCount)
                                {
                                    _targetRoom = room;
                                }
                            }

                            // Only running vending machines count; -1 sends the customer into the
                            // queue below.
                            _targetPointId =
                                _targetRoom.GetIdleRandomRunningCustomerPoint(MyEnum.EnumCustomerPoint
                                    .VendingMachine);
                        }
                        else
                        {
                            ClearTarget();
                            _target = TargetEnum.Spa;
                            break;
                        }
                    }

                    if (_targetPointId == -1)
                    {
                        // At the queue head it retries for a free machine. On success it leaves
                        // the queue and walks to the machine, which books the point and sets Walk,
                        // so the next frame continues in the walking branch.
                        if (QueueInRoomAndIsFirst(false, TargetEnum.Spa))
                        {
                            _targetPointId =
                                _targetRoom.GetIdleRandomRunningCustomerPoint(MyEnum.EnumCustomerPoint
                                    .VendingMachine);

                            if (_targetPointId != -1)
                            {
                                _targetRoom.Queue.RemoveFromQueue(this);
                                CheckDestination(false, false, true, false);
                            }
                            else
                            {
                                _tr.rotation = Quaternion.LookRotation(_targetRoom.Queue.GetQueueForward(this));
                            }
                        }
                    }
                    else
                    {
                        // Walking also books the room (isUseRoom); after 5 seconds DoLogic
                        // releases the point and the room and moves on to Spa.
                        WalkAndDoLogic(true, () => { ReachedAction(false); }, () =>
                        {
                            DoLogic(5, TargetEnum.Spa, 100, false, true, false, false, true);
                        });
                    }

                    break;
                // Spa: towel rack, then spa pool, in the first spa room; with no spa room the
                // stage skips to Bar.
                case TargetEnum.Spa:
                    if (_targetItemTypeList.Count == 0)
                    {
                        _targetItemTypeList.Add(MyEnum.EnumCustomerPoint.TowelRack);
                        _targetItemTypeList.Add(MyEnum.EnumCustomerPoint.SpaPool);
                    }

                    if (_targetRoom == null)
                    {
                        List<Room> rooms = _buildSystem.GetRoom(MyEnum.EnumRoom.Spa);
                        if (rooms.Count > 0)
                        {
                            _targetRoom = rooms[0];
                            _targetPointId =
                                _targetRoom.GetIdleRandomRunningCustomerPoint(
                                    _targetItemTypeList[_targetItemTypeIdx]);
                        }
                        else
                        {
                            ClearTarget();
                            _target = TargetEnum.Bar;
                            break;
                        }
                    }


                    // Only the first item, the towel rack, uses the queue. The customer leaves the
                    // queue only when a running towel rack and an idle spa pool are both free; if
                    // a towel is free but no pool is, it keeps its place at the head.
                    if (_targetItemTypeIdx == 0 && _targetPointId == -1)
                    {
                        if (QueueInRoomAndIsFirst(false, TargetEnum.Bar))
                        {
                            //排队处理
                            int towelId =
                                _targetRoom.GetIdleRandomRunningCustomerPoint(MyEnum.EnumCustomerPoint.TowelRack);

                            if (towelId != -1)
                            {
                                int basinId = _targetRoom.GetIdleRandomCustomerPoint(
                                    MyEnum.EnumCustomerPoint.SpaPool);
                                if (basinId != -1)
                                {
                                    // The state is still Idle after leaving the queue, so the
                                    // walking branch below books the towel and walks to it on the
                                    // next frame.
                                    _targetPointId = towelId;
                                    _targetRoom.Queue.RemoveFromQueue(this);
                                }
                            }
                            else
                            {
                                _tr.rotation = Quaternion.LookRotation(_targetRoom.Queue.GetQueueForward(this));
                            }
                        }
                    }
                    else
                    {
                        if (_targetPointId != -1)
                        {
                            WalkAndDoLogic(false, () => { ReachedAction(false); }, () =>
                            {
                                // At the last item the stage ends after 10 seconds. Otherwise
                                // DoLogicInRoom with time 0 finishes at once: it releases the
                                // towel, advances to the spa pool and switches to the shower
                                // model.
                                if (_targetItemTypeIdx == _targetItemTypeList.Count - 1)
                                {
                                    DoLogic(10, TargetEnum.Bar, 100, false, true, false, false);
                                }
                                else
                                {
                                    DoLogicInRoom(0, 0, false, true, false, false);
                                }
                            });
                        }
                        else
                        {
                            // A later item with no free point polls for one each frame, without
                            // queueing.
                            _targetPointId =
                                _targetRoom.GetIdleRandomCustomerPoint(_targetItemTypeList[_targetItemTypeIdx]);
                        }
                    }

                    break;
                // Bar: queue at the counter of the first bar room, then sit at a bar table; with
                // no bar room the stage skips to Sleep.
                case TargetEnum.Bar:
                    if (_targetItemTypeList.Count == 0)
                    {
                        _targetItemTypeList.Add(MyEnum.EnumCustomerPoint.FoodTable);
                        _targetItemTypeList.Add(MyEnum.EnumCustomerPoint.BarTable);
                    }

                    if (_targetRoom == null)
                    {
                        List<Room> rooms = _buildSystem.GetRoom(MyEnum.EnumRoom.Bar);
                        if (rooms.Count > 0)
                        {
                            _targetRoom = rooms[0];
                        }
                        else
                        {
                            ClearTarget();
                            _target = TargetEnum.Sleep;
                            break;
                        }
                    }


                    // Index 0 is the queue-and-order phase. The FoodTable entry only holds that
                    // slot, and DoLogicInRoom then moves on to the BarTable entry.
                    if (_targetItemTypeIdx == 0)
                    {
                        if (QueueInRoomAndIsFirst(false, TargetEnum.Sleep))
                        {
                            _state = State.DoThing;
                            // Takes the first bar counter worker point and faces it.
                            int counterId = _targetRoom.GetWorkerPointIDs(MyEnum.EnumWorkerPoint.BarCounter)[0];
                            if (counterId != -1)
                            {
                                Transform counterPos = _targetRoom.GetPointById(counterId);
                                _tr.LookAt(counterPos);
                                // Orders only when a bar table is free and the counter point is in
                                // use. After 5 seconds DoLogicInRoom adds 100 money to the saved
                                // currency, leaves the queue and picks a bar table as the next
                                // point.
                                if (_targetRoom.GetIdleRandomCustomerPoint(MyEnum.EnumCustomerPoint.BarTable) != -1)
                                {
                                    if (_targetRoom.IsUsing(counterId))
                                    {
                                        DoLogicInRoom(5, 100, true, false, false, false);
                                    }
                                }
                            }
                            else
                            {
                                _tr.rotation = Quaternion.LookRotation(_targetRoom.Queue.GetQueueForward(this));
                            }
                        }
                    }
                    else
                    {
                        // Seated phase: walk to the bar table, act, and after 10 seconds release
                        // the table and go on to Sleep.
                        WalkAndDoLogic(false, () => { ReachedAction(false); }, () =>
                        {
                            DoLogic(10, TargetEnum.Sleep, 100, false, true, false, false);
                        });
                    }

                    break;
                // Sleep: toilet, shower and bed in a random hotel room that no customer is using.
                // With no such room the customer goes straight to Leave, playing the DAIJI state
                // without clearing the stage.
                case TargetEnum.Sleep:
                    if (_targetItemTypeList.Count == 0)
                    {
                        _targetItemTypeList.Add(MyEnum.EnumCustomerPoint.Toilet);
                        _targetItemTypeList.Add(MyEnum.EnumCustomerPoint.Shower);
                        _targetItemTypeList.Add(MyEnum.EnumCustomerPoint.Bed);
                    }

                    if (_targetRoom == null)
                    {
                        List<Room> rooms = _buildSystem.GetRoom(MyEnum.EnumRoom.HotelRoom).FindAll(e =>
                            e.UsedCustomerCount == 0);
                        if (rooms.Count > 0)
                        {
                            _targetRoom = rooms.Random();
                            _targetPointId =
                                _targetRoom.GetIdleRandomCustomerPoint(_targetItemTypeList[_targetItemTypeIdx]);
                        }
                        else
                        {
                            _target = TargetEnum.Leave;
                            _animator.Play("DAIJI");
                            break;
                        }
                    }


                    // Every walk here books the room. The toilet and shower take 5 seconds and
                    // earn no money; the bed ends the stage after 10 seconds and releases the
                    // room.
                    WalkAndDoLogic(true, () =>
                    {
                        ReachedAction(false);
                    }, () =>
                    {
                        if (_targetItemTypeIdx == _targetItemTypeList.Count - 1)
                        {
                            DoLogic(10, TargetEnum.Leave, 100, false, true, false, false, true);
                        }
                        else
                        {
                            DoLogicInRoom(5, 0, false, true, false, false);
                        }
                    });
                    break;
                // Leave: when a non-looping animation has finished (normalizedTime at least 1), or
                // at once if the animation loops, the customer plays ZOU and walks to the
                // pathfinding node nearest the world origin. WalkToDestination sets Walk, so this
                // starts only once, and arrival hides the entity.
                case TargetEnum.Leave:
                    if (_state == State.Idle)
                    {
                        AnimatorStateInfo animatorInfo = _animator.GetCurrentAnimatorStateInfo(0);
                        if (!animatorInfo.loop)
                        {
                            if (animatorInfo.normalizedTime >= 1)
                            {
                                _animator.Play("ZOU");
                                WalkToDestination(AstarPath.active.GetNearest(Vector3.zero).position);
                            }
                        }
                        else
                        {
                            _animator.Play("ZOU");
                            WalkToDestination(AstarPath.active.GetNearest(Vector3.zero).position);
                        }
                    }

                    if (_aiPath.reachedDestination)
                    {
                        MyGameEntry.Entity.HideEntity(Entity);
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Feeds the agent's speed to the animator and plays it at the larger of that speed and 1:
        /// Clamp(v, 1, v) returns 1 when v is below 1, so 0.4 gives 1 and 2.5 gives 2.5.
        /// </summary>
        private void SetWalkAnimateSpeed()
        {
            float referenceSpeed = _aiPath.velocity.magnitude;
            _animator.SetFloat(Speed, referenceSpeed);
            _animator.speed = Mathf.Clamp(referenceSpeed / 1f, 1f, referenceSpeed / 1f);
        }

        /// <summary>
        /// Builds a destination and starts a walk only when it differs from the agent's current
        /// one. The queue flags pick the slot, either by joining or by reading the current one.
        /// isUseItem books _targetPointId and isUseRoom books the room, and each uses the point's
        /// position when not queueing. The result is snapped to the nearest pathfinding node, which
        /// matches the snapped value set earlier, so an unchanged target does not trigger a new
        /// path search.
        /// </summary>
        private void CheckDestination(bool isQueue, bool isJoinQueue, bool isUseItem, bool isUseRoom)
        {
            Vector3 destination = Vector3.zero;
            if (isQueue)
            {
                if (isJoinQueue)
                {
                    destination = _targetRoom.Queue.JoinQueue(this);
                }
                else
                {
                    destination = _targetRoom.Queue.GetQueuePos(this);
                }
            }

            if (isUseItem)
            {
                _targetRoom.Use(_targetPointId, gameObject);
                if (!isQueue)
                {
                    destination = _targetRoom.GetPointById(_targetPointId).position;
                }
            }

            if (isUseRoom)
            {
                _targetRoom.UseRoom(this);
                if (!isQueue)
                {
                    destination = _targetRoom.GetPointById(_targetPointId).position;
                }
            }

            destination = AstarPath.active.GetNearest(destination).position;

            if (_aiPath.destination != destination)
            {
                WalkToDestination(destination);
            }
        }

        /// <summary>
        /// Runs the same countdown as DoLogic but stays in the current stage. When the time is
        /// reached it adds addMoney directly to the saved currency, releases what the flags ask for
        /// and plays endAction. It then advances _targetItemTypeIdx and picks a random idle point
        /// of the next type, or -1 if none is free. It must only run when another item follows,
        /// since the new index is read right away.
        /// </summary>
        private void DoLogicInRoom(float time, int addMoney, bool isQueue, bool isUnUseItem,
            bool isUnUseWaitForItem, bool isDestroyWaitForItem, string endAction = "DAIJI", int triggerAction = 0)
        {
            _timer += Time.deltaTime;
            // A time of 0 completes on the first call.
            if (_timer >= time)
            {
                _timer = 0;
                _state = State.Idle;

                MyGameEntry.Save.GetSaveData<FrequentSaveData>().AddCurrency(EnumCurrency.Money, addMoney);

                if (isQueue)
                {
                    _targetRoom.Queue.RemoveFromQueue(this);
                }

                if (isUnUseItem)
                {
                    _targetRoom.UnUse(_targetPointId);
                    _targetRoom.ReduceObj(_targetPointId);
                }

                if (isUnUseWaitForItem)
                {
                    GameObject waitForPointUsingItem = _targetRoom.UnUseWaitForPoint(_targetPointId);
                    if (isDestroyWaitForItem)
                    {
                        Destroy(waitForPointUsingItem);
                    }
                    
                }

                if (!string.IsNullOrEmpty(endAction))
                {
                    _animator.Play(endAction);
                }

                if (triggerAction != 0)
                {
                    _animator.SetTrigger(triggerAction);
                }

                _targetItemTypeIdx++;

                _targetPointId =
                    _targetRoom.GetIdleRandomCustomerPoint(_targetItemTypeList[_targetItemTypeIdx]);

                // The clothing follows the next item: the shower model for SpaPool or Shower,
                // otherwise the normal one. For example, Sleep moving from Toilet to Shower swaps
                // to the shower model, and moving from Shower to Bed swaps back.
                if (_targetItemTypeList.Count > _targetItemTypeIdx)
                {
                    if (_targetItemTypeList[_targetItemTypeIdx] == MyEnum.EnumCustomerPoint.SpaPool
                        || _targetItemTypeList[_targetItemTypeIdx] == MyEnum.EnumCustomerPoint.Shower)
                    {
                        ChangeClothState(false);
                    }
                    else
                    {
                        ChangeClothState(true);
                    }
                }
            }
        }

        /// <summary>
        /// Swaps between the two child models with a smoke particle at the customer's position, and
        /// does nothing when the requested model is already showing.
        /// </summary>
        private void ChangeClothState(bool isNormal)
        {
            if (isNormal)
            {
                if (_showerModel.activeSelf)
                {
                    SystemManager.GetSystem<EffectSystem>().StartParticle(EffectSystem.ParticleName.YanWu,
                        _tr.position);

                    GameTools.SetActiveBetter(_normalModel, true);
                    GameTools.SetActiveBetter(_showerModel, false);
                }
            }
            else
            {
                if (_normalModel.activeSelf)
                {
                    SystemManager.GetSystem<EffectSystem>().StartParticle(EffectSystem.ParticleName.YanWu,
                        _tr.position);

                    GameTools.SetActiveBetter(_normalModel, false);
                    GameTools.SetActiveBetter(_showerModel, true);
                }
            }
        }

        /// <summary>
        /// Finishes the current stage after time seconds of calls. It pays through the room's
        /// AddMoney at the point, then releases the queue place, point, wait-for object (destroying
        /// it if asked) and room as flagged. It plays endAction and the optional trigger, then
        /// clears the stage. _target is set to nextTarget before the clear because ClearTarget
        /// keeps it.
        /// </summary>
        private void DoLogic(float time, TargetEnum nextTarget, int addMoney, bool isQueue, bool isUnUseItem,
            bool isUnUseWaitForItem, bool isDestroyWaitForItem, bool isUnUseRoom = false,
            string endAction = "DAIJI", int triggerAction = 0)
        {
            _timer += Time.deltaTime;
            if (_timer >= time)
            {
                _timer = 0;
                _target = nextTarget;
                _state = State.Idle;

                _targetRoom.AddMoney(_targetPointId, _tr);

                if (isQueue)
                {
                    _targetRoom.Queue.RemoveFromQueue(this);
                }

                if (isUnUseItem)
                {
                    _targetRoom.UnUse(_targetPointId);
                    _targetRoom.ReduceObj(_targetPointId);
                }

                if (isUnUseWaitForItem)
                {
                    GameObject waitForPointUsingItem = _targetRoom.UnUseWaitForPoint(_targetPointId);
                    if (isDestroyWaitForItem)
                    {
                        Destroy(waitForPointUsingItem);
                    }
                }

                if (isUnUseRoom)
                {
                    _targetRoom.UnUseRoom(this);
                }

                if (!string.IsNullOrEmpty(endAction))
                {
                    _animator.Play(endAction);
                }

                if (triggerAction != 0)
                {
                    _animator.SetTrigger(triggerAction);
                }

                // Every stage ends in normal clothes, for example after the spa pool.
                ChangeClothState(true);

                ClearTarget();
            }
        }

        /// <summary>
        /// Snaps the customer onto the point's transform and faces its forward direction, switching
        /// off RichAI movement and path search so the agent does not move it away. Plays the
        /// point's wait or use action, or DAIJI when the point has none. Animator speed returns to
        /// 1 because walking may have raised it.
        /// </summary>
        private void ReachedAction(bool isWait)
        {
            _state = State.DoThing;
            _animator.speed = 1;

            var actionName = isWait
                ? _targetRoom.GetPointWaitActionById(_targetPointId)
                : _targetRoom.GetPointUseActionById(_targetPointId);

            if (string.IsNullOrEmpty(actionName))
            {
                _animator.Play("DAIJI");
            }
            else
            {
                _animator.Play(actionName);
            }

            _aiPath.canMove = false;
            _aiPath.canSearch = false;

            Transform pointById = _targetRoom.GetPointById(_targetPointId);
            _tr.position = pointById.position;
            _tr.rotation = Quaternion.LookRotation(pointById.forward);
        }

        /// <summary>
        /// Starts a walk: it enables the agent, requests a path right away and marks the state as
        /// Walk.
        /// </summary>
        private void WalkToDestination(Vector3 pos)
        {
            _aiPath.canMove = true;
            _aiPath.canSearch = true;
            _aiPath.destination = pos;
            _aiPath.SearchPath();
            _state = State.Walk;
        }
    }
}
