/*
 * Drives the player from a one-finger drag and runs the per-frame interactions with the
 * surrounding rooms. Touch events move and turn the player on the A* graph and set _isMoving.
 * OnUpdate reads that flag to decide whether event points progress and whether carried items can
 * be dropped. Items taken from worker points are kept in _handObjs and stacked under handPoint,
 * then handed to customers, stored, or thrown away. OnStart has to run before OnUpdate, because it
 * creates _handObjs and fetches the build system.
 */
using System.Collections.Generic;
using DG.Tweening;
using GameMain.GameObjects;
using GameMain.GameUtility;
using GameMain.Managers;
using Lean.Touch;
using MyEnum;
using Pathfinding;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace GameMain.Player
{
    public class PlayerControl : MonoBehaviour
    {
        /// <summary>
        /// Sets up state and subscribes to LeanTouch. Each call adds handlers again, and OnDestroy
        /// removes one set.
        /// </summary>
        public  void OnStart()
        {
            _animator = GetComponentInChildren<Animator>();
            _tr = transform;
            _timer = 0;
            LeanTouch.OnFingerDown += LeanTouchOnOnFingerDown;
            LeanTouch.OnFingerUpdate += LeanTouchOnOnFingerUpdate;
            LeanTouch.OnFingerUp += LeanTouchOnOnFingerUp;
            _buildSystem = SystemManager.GetSystem<BuildSystem>();
            _handObjs = new List<(EnumHandObj, GameObject)>();
        }

        /// <summary>
        /// Removes the handlers so that static LeanTouch events stop calling into a destroyed
        /// object.
        /// </summary>
        private void OnDestroy()
        {
            LeanTouch.OnFingerDown -= LeanTouchOnOnFingerDown;
            LeanTouch.OnFingerUpdate -= LeanTouchOnOnFingerUpdate;
            LeanTouch.OnFingerUp -= LeanTouchOnOnFingerUp;
        }

        private void LeanTouchOnOnFingerUp(LeanFinger finger)
        {
            // Only the first finger in LeanTouch.Fingers counts, so extra fingers cannot stop
            // movement.
            if (LeanTouch.Fingers[0] != finger)
            {
                return;
            }

            // Puts playback speed back to normal and sets Speed to 0, which returns the animator
            // to its idle state.
            _animator.speed = 1f;
            _animator.SetFloat(Speed, 0);
            _isMoving = false;
        }

        private void LeanTouchOnOnFingerUpdate(LeanFinger finger)
        {
            if (LeanTouch.Fingers[0] != finger)
            {
                return;
            }

            // Measured from the touch-down point, not the last frame, so the drag works like a
            // virtual joystick.
            var value = finger.ScreenPosition - _startPos;
            // Drags shorter than 10 pixels are ignored.
            if (value.magnitude >= 10f)
            {
                var normalized = value.normalized;
                // Screen (x, y) becomes a camera-relative direction in world space. It is then
                // flattened onto XZ and normalised, so camera pitch has no effect on speed.
                var direction = Camera.main.transform.TransformDirection(new Vector3(normalized.x, 0, normalized.y));
                direction = new Vector3(direction.x, 0, direction.z).normalized;
                // Speed multiplier from drag length: 35 px gives 3.5, and 80 px gives 8, clamped
                // to 5. The dead zone keeps it at 1 or more.
                var mom = Mathf.Clamp(value.magnitude / 10f, 1f, 5f);
                // Speed is mom world units per second, so a full drag moves 5 units per second.
                var wantPos = _tr.position + (direction * Time.smoothDeltaTime * mom);
                // Limits the nearest-node search to nodes allowed by tag mask 1 and measures
                // distance only on XZ.
                var nnConstraint = new NNConstraint {tags = 1, distanceXZ = true};
                // Snapping to the nearest graph node keeps the player on walkable ground.
                var position = AstarPath.active.GetNearest(wantPos, nnConstraint).position;
                position = new Vector3(position.x, 0, position.z);
                // Facing uses the unsnapped wanted point minus the old position (arguments are
                // read before the call), so the player turns toward the input even when snapping
                // holds it in place.
                _tr.SetPositionAndRotation(position, Quaternion.LookRotation(new Vector3(wantPos.x, 0, wantPos.z) -
                                                                             new Vector3(_tr.position.x, 0,
                                                                                 _tr.position.z)));

                // Read only by OnDrawGizmos, for debug drawing.
                _showPos = position;
                // Animation rate follows drag strength, so mom 3 plays at 2x.
                _animator.speed = mom / 1.5f;
                _animator.SetFloat(Speed, mom);
                _isMoving = true;
            }
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(_showPos, 0.1f);
        }

        private static readonly int Speed = Animator.StringToHash("Speed");
        [SerializeField] private Transform handPoint;

        [SerializeField] ParticleSystem moneyParticle;

        [SerializeField] private Transform arrow;

        private Transform _tr;
        private Vector2 _startPos;
        private Animator _animator;
        private float _timer;
        private Vector3 _showPos;
        private BuildSystem _buildSystem;
        private Room _room;
        /// <summary>
        /// Carried items in pickup order. Item i sits at local height 0.3 * i under handPoint.
        /// </summary>
        private List<(EnumHandObj, GameObject)> _handObjs;
        private bool _isMoving;
        /// <summary>
        /// Counts time up to the 2-second delay before OnUpdate starts doing work.
        /// </summary>
        private float _waitTime;

        private void LeanTouchOnOnFingerDown(LeanFinger finger)
        {
            if (LeanTouch.Fingers[0] != finger)
            {
                return;
            }

            // Start point of the drag that LeanTouchOnOnFingerUpdate measures against.
            _startPos = finger.ScreenPosition;
        }

        public void OnUpdate()
        {
            if (_waitTime < 2f)
            {
                _waitTime += Time.deltaTime;
                return;
            }

            // The cached room is kept while the player is inside it, and all rooms are scanned
            // only after leaving. If no room contains the player, _room keeps its last value.
            if (_room == null || !_room.IsInMe(_tr.position))
            {
                foreach (var room in _buildSystem.AllRooms)
                {
                    if (room.IsInMe(_tr.position))
                    {
                        _room = room;
                        break;
                    }
                }
            }

            // The arrow points at the nearest event point. That point only advances while the
            // player stands still, and any movement calls Stop.
            var eventPoint = _buildSystem.GetNearestEventPoint(_tr.position);
            if (eventPoint)
            {
                var trans = eventPoint.transform;
                GameTools.SetActiveBetter(arrow.gameObject, true);
                arrow.LookAt(trans, Vector3.up);
                if (!_isMoving)
                {
                    eventPoint.OnUpdate();
                }
                else
                {
                    eventPoint.Stop();
                }
            }
            else
            {
                GameTools.SetActiveBetter(arrow.gameObject, false);
            }

            // Standing still at the nearest garbage can destroys every carried item.
            if (!_isMoving && _handObjs.Count > 0)
            {
                GarbageCan nearestGarbageCan = _buildSystem.GetNearestGarbageCan(_tr.position);
                if (nearestGarbageCan && nearestGarbageCan.IsInPoint(_tr))
                {
                    foreach (var (_, go) in _handObjs)
                    {
                        Destroy(go);
                    }

                    _handObjs.Clear();
                }
            }

            // 钱堆逻辑
            Money nearestMoney = _buildSystem.GetNearestMoneyPoint(_tr.position);
            if (nearestMoney)
            {
                nearestMoney.OnUpdate();
            }

            // Each room type maps to its worker-point routines. Any enum value not listed throws.
            if (_room != null)
            {
                switch (_room.roomId)
                {
                    //电梯房 暂无逻辑
                    case EnumRoom.Elevator:
                        break;
                    case EnumRoom.Hall:
                        WorkerPointLogic(EnumWorkerPoint.Counter);
                        break;
                    case EnumRoom.Dining:
                        WorkerPointTakeThingLogic(EnumWorkerPoint.DiningTable);
                        // The dining room first lets the player pick up from tables, then serve
                        // what they carry to waiting customers.
                        WorkerPointPutThingLogic(EnumWorkerPoint.PutFood, true);
                        break;
                    case EnumRoom.HotelRoom:
                        WorkerPointLogic(EnumWorkerPoint.CleanPoint);
                        break;
                    case EnumRoom.SaleRoom:
                        WorkerPointPutThingLogic(EnumWorkerPoint.PutDrinking, false);
                        break;
                    case EnumRoom.UtilityRoom:
                        WorkerPointTakeThingLogic(EnumWorkerPoint.TakeDrinking);
                        WorkerPointTakeThingLogic(EnumWorkerPoint.TakeTowel);
                        break;
                    case EnumRoom.Bar:
                        WorkerPointLogic(EnumWorkerPoint.BarCounter);
                        break;
                    case EnumRoom.Spa:
                        WorkerPointPutThingLogic(EnumWorkerPoint.PutTowel, false);
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }

            // Swaps between plain and carrying versions of the walk and idle states (ZOU and
            // BZZUO, DAIJI and BZDAIJI) when the carry state no longer matches what is playing.
            if (_handObjs.Count > 0)
            {
                if (_animator.GetCurrentAnimatorStateInfo(0).IsName("ZOU"))
                {
                    _animator.Play("BZZUO");
                }
                else if(_animator.GetCurrentAnimatorStateInfo(0).IsName("DAIJI"))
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
                else if(_animator.GetCurrentAnimatorStateInfo(0).IsName("BZDAIJI"))
                {
                    _animator.Play("DAIJI");
                }
            }
        }

        /// <summary>
        /// 工作点放东西逻辑
        /// </summary>
        void WorkerPointPutThingLogic(EnumWorkerPoint pointType, bool isNeedCustomer)
        {
            // Only points within 1.2 units on XZ are considered, in the order the room returns
            // them.
            foreach (int index in _room.GetWorkerPointIDs(pointType))
            {
                if (Global.GetDistanceOnYPlane(_tr.position, _room.GetPointById(index).position) > 1.2f)
                {
                    continue;
                }

                if (isNeedCustomer)
                {
                    // Serving needs a free point that has an object waiting to use it, and that
                    // object must carry EntityCustomer.
                    GameObject waitObj = _room.GetWaitForPointUsingObject(index);
                    if (_room.IsUsing(index) || !waitObj)
                    {
                        continue;
                    }

                    var customer = waitObj.GetComponent<Entities.EntityCustomer>();
                    if (!customer)
                    {
                        continue;
                    }

                    // List.Find returns the default tuple, whose Item2 is null, when nothing
                    // matches what the customer wants.
                    var firstObj =
                        _handObjs.Find((tuple) => { return tuple.Item1 == customer.WantHandObj; });
                    if (firstObj.Item2 != null)
                    {
                        // The item moves from the hand to the room, slides to the point over 0.5
                        // s, and the point is marked as in use by that item.
                        _handObjs.Remove(firstObj);
                        firstObj.Item2.transform.SetParent(_room.transform);
                        var point = _room.GetPointById(index);
                        firstObj.Item2.transform.DOMove(point.position, 0.5f);
                        firstObj.Item2.transform.rotation = Quaternion.LookRotation(point.forward);
                        _room.Use(index, firstObj.Item2);
                        // Repacks the remaining stack so it has no gap at the removed slot.
                        for (var i = 0; i < _handObjs.Count; i++)
                        {
                            _handObjs[i].Item2.transform.localPosition = new Vector3(0, 0.3f * i, 0);
                        }
                    }

                    if (_handObjs.Count == 0)
                    {
                        break;
                    }
                }
                else
                {
                    //store
                    if (!_room.ItemObjIsFull(index))
                    {
                        var firstObj =
                            _handObjs.Find((tuple) => { return tuple.Item1 == _room.GetWorkerPointHandObjType(index); });
                        if (firstObj.Item2 != null)
                        {
                            _handObjs.Remove(firstObj);
                            Destroy(firstObj.Item2);
                            _room.AddItemObj(index);
                        }

                        for (var i = 0; i < _handObjs.Count; i++)
                        {
                            _handObjs[i].Item2.transform.localPosition = new Vector3(0, 0.3f * i, 0);
                        }

                        if (_handObjs.Count == 0)
                        {
                            break; //全部放完了
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 工作点拿东西的逻辑
        /// </summary>
        void WorkerPointTakeThingLogic(EnumWorkerPoint pointType)
        {
            // Carrying is capped at 3 items.
            if (_handObjs.Count >= 3)
            {
                return;
            }

            List<int> pointArray = _room.GetWorkerPointIDs(pointType);
            foreach (int index in pointArray)
            {
                if (Global.GetDistanceOnYPlane(_tr.position, _room.GetPointById(index).position) > 0.7f)
                {
                    continue;
                }

                // _timer is shared by every in-range point and by every call in the same frame.
                // After one pickup resets it to 0.5, later points in that frame see 0.5 -
                // deltaTime > 0 and are skipped, so at most one item is added per frame.
                _timer -= Time.deltaTime;
                if (_timer > 0)
                {
                    continue;
                }

                // The cooldown restarts even when the point has nothing ready, so an empty point
                // still delays the next try by 0.5 s.
                _timer = 0.5f;
                EnumHandObj handObj = _room.GetWorkerPointHandObjType(index);
                if (handObj == EnumHandObj.None)
                {
                    continue; //这个点还没有准备好东西
                }

                GameObject prefab = SystemManager.GetSystem<GameSystem>().GetHandObjPrefab(handObj);
                var go = Instantiate(prefab, handPoint);
                // Stacked above the items already held, so the third item lands at y 0.6.
                go.transform.localPosition = new Vector3(0, 0.3f * _handObjs.Count, 0);
                _handObjs.Add((handObj, go));
            }
        }

        /// <summary>
        /// Claims a free point when the player comes within 0.7 units and releases it when the
        /// player moves beyond 0.7. Points held by other objects are never touched.
        /// </summary>
        void WorkerPointLogic(EnumWorkerPoint pointType)
        {
            List<int> pointArray = _room.GetWorkerPointIDs(pointType);
            foreach (int index in pointArray)
            {
                if (!_room.IsUsing(index))
                {
                    float distanceOnYPlane =
                        Global.GetDistanceOnYPlane(_tr.position, _room.GetPointById(index).position);
                    if (distanceOnYPlane <= 0.7f)
                    {
                        Log.Debug("开始运转:" + pointType);
                        _room.Use(index, gameObject);
                    }
                }
                else if (_room.IsMeUsing(index, gameObject))
                {
                    float distanceOnYPlane =
                        Global.GetDistanceOnYPlane(_tr.position, _room.GetPointById(index).position);
                    if (distanceOnYPlane > 0.7f)
                    {
                        Log.Debug("停止运转:" + pointType);
                        _room.UnUse(index);
                    }
                }
            }
        }

        /// <summary>
        /// 扔钱
        /// </summary>
        /// <param name="forceField"></param>
        public void ThrowMoney(ParticleSystemForceField forceField, int myCost)
        {
            // Clears earlier force fields so the money particles are pulled only by the given
            // field.
            moneyParticle.externalForces.RemoveAllInfluences();
            moneyParticle.externalForces.AddInfluence(forceField);
            moneyParticle.Play();
        }

        public void StopThrowMoney()
        {
            moneyParticle.Stop();
        }

        public bool IsThrowingMoney()
        {
            // True while the money particle system is still playing.
            return moneyParticle.isPlaying;
        }

        public  void OnFixedUpdate()
        {
        }
    }
}
