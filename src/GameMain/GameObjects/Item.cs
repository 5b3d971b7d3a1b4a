/*
 * Describes a placeable building item: its serialized lists of customer and worker stand points,
 * an optional set of display objects that fill up as stock is added, and an optional Money pile
 * where earnings are stacked. Init sets visibility on every call but does its one-time setup only
 * once, adding marker prefabs to bare worker points, syncing the display objects with the stock
 * count and starting the Money pile. The item finds or creates a child named EventPoint, under
 * itself when isPoint is set and under its parent otherwise. Unlock state is read from
 * BuildingSaveData by ID.
 */
using System.Collections.Generic;
using Core;
using Core.Base;
using GameMain.Entities;
using GameMain.GameUtility;
using GameMain.Managers;
using GameMain.Save;
using MyEnum;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameMain.GameObjects
{
    public class Item: MonoBehaviour
    {
        public int ID;
        public bool IsNeedObj;
        [SerializeField] private int moveOneCount;
        [SerializeField] private string pointName="0";
        public bool IsHaveShowObj;
        [SerializeField] private int objCapacity;
        [SerializeField] private List<Transform> showObjs;
        [SerializeField] private List<CustomerPointStruct> customerPoints;
        [SerializeField] private List<WorkerPointStruct> workerPoints;
        [SerializeField] private bool isPoint;
        [SerializeField] private Money moneyPoint;
        /// <summary>
        /// Stack dimensions passed to the Money pile in Init: bills per row, rows per layer, and
        /// layers before the array has to grow.
        /// </summary>
        [Min(1)][SerializeField] private int moneyLength=3;
        [Min(1)][SerializeField] private int moneyWidth=5;
        [Min(1)][SerializeField] private int moneyHeight=15;

        Transform _hideTrans;
        Transform _showTrans;
        int _objCount;
        Transform _eventPoint;
        
        Room _room;
        
        bool _isInit;

        /// <summary>
        /// Looks the EventPoint transform up lazily and caches it; a null result is not cached, so
        /// the lookup repeats on the next access.
        /// </summary>
        public Transform EventPoint
        {
            get
            {
                if (_eventPoint == null)
                {
                    if (isPoint)
                    {
                        _eventPoint = transform.Find("EventPoint");
                    }
                    else
                    {
                        _eventPoint = transform.parent.Find("EventPoint");
                    }
                }
                return _eventPoint;
            }
        }

        public bool IsUnlock => MyGameEntry.Save.GetSaveData<BuildingSaveData>().IsUnlock(ID);

        public void SetIsPoint(bool isP)
        {
            isPoint = isP;
        }
        
        /// <summary>
        /// Ensures an EventPoint transform exists at the same place as the item, creating one if
        /// the lookup finds none; its parent follows the same isPoint rule as the EventPoint
        /// property.
        /// </summary>
        public void CreateEventPoint()
        {
            Transform go;
            if (isPoint)
            {
                go = transform.Find("EventPoint");
                if (go == null)
                {
                    go=new GameObject("EventPoint").transform;
                    go.SetParent(transform);
                    go.transform.position = transform.position;
                }
                else
                {
                    go.transform.position = transform.position;
                }
            }
            else
            {
                go = transform.parent.Find("EventPoint");
                if (go == null)
                {
                    go=new GameObject("EventPoint").transform;
                    go.SetParent(transform.parent);
                    go.transform.position = transform.position;
                }
                else
                {
                    go.transform.position = transform.position;
                }
            }
        }

        public void Init(Room room,bool isShow)
        {
            _room = room;
            SetVisible(isShow);
            // Visibility above is applied on every call, but the one-time setup below runs only
            // once per instance.
            if(_isInit) return;
            _isInit = true;
            //占位transferPoint
            foreach (var wp in workerPoints)
            {
                // Worker points that already have children, or are of the PutDrinking, PutFood,
                // PutTowel or CleanPoint types, get no marker prefab.
                if (wp.point.childCount <= 0 &&
                    wp.pointType != EnumWorkerPoint.PutDrinking &&
                    wp.pointType != EnumWorkerPoint.PutFood &&
                    wp.pointType != EnumWorkerPoint.PutTowel &&
                    wp.pointType != EnumWorkerPoint.CleanPoint)
                {
                    // Marker is parented to the point, lifted 0.1 up and scaled 1.4 on X and Y.
                    var t=Object.Instantiate(SystemManager.GetSystem<GameSystem>().ItemPointPrefab, wp.point, false);
                    t.transform.localPosition = new Vector3(0, 0.1f, 0);
                    t.transform.localScale = new Vector3(1.4f,1.4f,1);
                }
            }
            
            if (IsNeedObj && IsHaveShowObj)
            {
                // Capacity is taken from the number of display objects, overriding the serialized
                // value; the first _objCount of them are shown.
                objCapacity = showObjs.Count;
                for (int i = 0; i < showObjs.Count; i++)
                {
                    showObjs[i].gameObject.SetActiveBetter(i < _objCount);
                }
            }

            if (moneyPoint)
            {
                // Each bill in this pile is worth 100, so AddMoney's 200 spawns two bills.
                moneyPoint.Init(moneyLength,moneyWidth,moneyHeight,100);
            }
        }
        
        
        /// <summary>
        /// Toggles the child named 未解锁 on when hidden and the child named 解锁 on when shown. When
        /// the second child is missing, every child whose name does not start with EventPoint is
        /// toggled instead, and since the missing child stays null that search repeats on each
        /// call. An item without isPoint also toggles its whole GameObject.
        /// </summary>
        private void SetVisible(bool isShow)
        {
            if (_hideTrans == null)
            {
                _hideTrans = transform.Find("未解锁");
                if (_hideTrans)
                {
                    _hideTrans.gameObject.SetActiveBetter(!isShow);
                }
            }
            else
            {
                _hideTrans.gameObject.SetActiveBetter(!isShow);    
            }
                
            if (_showTrans == null)
            {
                _showTrans = transform.Find("解锁");
                if (_showTrans)
                {
                    _showTrans.gameObject.SetActiveBetter(isShow);
                }
                else
                {
                    for (int i = 0; i < transform.childCount; i++)
                    {
                        var t = transform.GetChild(i).gameObject;
                        if(!t.name.StartsWith("EventPoint"))
                            t.SetActiveBetter(isShow);
                    }
                }
            }
            else
            {
                _showTrans.gameObject.SetActiveBetter(isShow);    
            }

            if (!isPoint)
            {
                gameObject.SetActiveBetter(isShow);
            }
        }

        public int GetObjCount()
        {
            return _objCount;
        }
        
        public int GetObjCapacity()
        {
            return objCapacity;
        }

        public List<WorkerPointStruct> GetAllWorkerPoint()
        {
            return workerPoints;
        }
        
        public List<CustomerPointStruct> GetAllCustomerPoint()
        {
            return customerPoints;
        }
        
        /// <summary>
        /// Worker and customer points are paired by list index, so worker point i waits on customer
        /// point i and the reverse; a point that is not in its list gives index -1, which the list
        /// indexer rejects with an exception.
        /// </summary>
        public Transform GetWaitForPoint(bool isWorkerPoint,Transform point)
        {
            if (isWorkerPoint)
            {
                var index=workerPoints.FindIndex(e=>e.point==point);
                return customerPoints[index].point;
            }
            else
            {
                var index=customerPoints.FindIndex(e=>e.point==point);
                return workerPoints[index].point;
            }
        }

        public void AddObj()
        {
            // Stock rises by moveOneCount and is clamped to the capacity: capacity 6, count 5,
            // step 3 gives 6; the first _objCount display objects are then shown.
            _objCount = Mathf.Clamp(_objCount + moveOneCount, 0, objCapacity);
            for (int i = 0; i < showObjs.Count; i++)
            {
                showObjs[i].gameObject.SetActiveBetter(i <_objCount);
            }
        }
        
        public void ReduceObj()
        {
            // Stock falls by one and never goes below 0.
            _objCount = Mathf.Clamp(_objCount - 1, 0, objCapacity);
            for (int i = 0; i < showObjs.Count; i++)
            {
                showObjs[i].gameObject.SetActiveBetter(i < _objCount);
            }
        }

        /// <summary>
        /// Does nothing when no Money pile is assigned; fromTrans is where the bills start flying
        /// from.
        /// </summary>
        public void AddMoney(Transform fromTrans)
        {
            if (moneyPoint != null)
            {
                moneyPoint.AddMoney(200,fromTrans);
            }
        }
        
        [System.Serializable]
        public struct CustomerPointStruct
        {
            public EnumCustomerPoint pointType;
            public Transform point;
            public string waitAction;
            public string useAction;
        }

        [System.Serializable]
        public struct WorkerPointStruct
        {
            public EnumWorkerPoint pointType;
            public Transform point;
            public EnumHandObj handObjType;
        }
    }
}
