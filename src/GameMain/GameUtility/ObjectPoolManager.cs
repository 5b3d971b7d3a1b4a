/*
 * A singleton that survives scene loads and keeps a queue of inactive GameObjects for each
 * ObjectPoolType. InitObjectPools must run before GetGameObjectByType or CollectObject, because it
 * creates the dictionary and prewarms each type; IsInitDone reports when that is done. Getting an
 * object dequeues and activates a pooled one, or instantiates a new one when the queue is empty.
 * Collecting an object reparents it under the manager and deactivates it.
 */
using System.Collections.Generic;
using Core.UIFramework;
using UnityEngine;

/// <summary>
/// 对象池管理器
/// </summary>

namespace GameMain.GameUtility
{
    public class ObjectPoolManager : MonoSingleton<ObjectPoolManager>
    {
        /// <summary>
        /// Prewarm counts, indexed by the integer value of ObjectPoolType.
        /// </summary>
        private readonly int[] _initNums = new[] { 24, 180, 50, 10 };

        private Dictionary<ObjectPoolType, Queue<GameObject>> _objPoolDic;

        public bool IsInitDone { get; private set; }

        protected override void Init()
        {
            base.Init();
            DontDestroyOnLoad(this);
            IsInitDone = false;
        }

        public void InitObjectPools()
        {
            _objPoolDic = new Dictionary<ObjectPoolType, Queue<GameObject>>();
            // Types are visited by integer value from PlacementViewPageItem up to the length of
            // _initNums, and each gets _initNums[i] instances.
            for (var i = (int)ObjectPoolType.PlacementViewPageItem; i < _initNums.Length; i++)
            {
                var queue = new Queue<GameObject>();

                for (var j = 0; j < _initNums[i]; j++)
                {
                    var obj = CreateGameObjectByType((ObjectPoolType)i);
                    obj.gameObject.SetActive(false);
                    queue.Enqueue(obj);
                }

                _objPoolDic.Add((ObjectPoolType)i, queue);
            }

            IsInitDone = true;
        }

        public GameObject GetGameObjectByType(ObjectPoolType objectPoolType)
        {
            var queue = _objPoolDic[objectPoolType];
            if (queue.Count > 0)
            {
                var obj = queue.Dequeue();
                obj.SetActive(true);
                return obj;
            }

            return CreateGameObjectByType(objectPoolType);
        }

        public void CollectObject(ObjectPoolType objectPoolType, GameObject obj)
        {
            _objPoolDic[objectPoolType].Enqueue(obj);
            // worldPositionStays false keeps the object's local position, rotation and scale while
            // moving it under the pool.
            obj.transform.SetParent(transform, false);
            obj.SetActive(false);
        }

        private GameObject CreateGameObjectByType(ObjectPoolType objectPoolType)
        {
            switch (objectPoolType)
            {
                case ObjectPoolType.PlacementViewPageItem:
                    return Instantiate(Resources.Load("Prefabs/Entities/CAR"), transform) as GameObject;
            }

            return null;
        }
    }
}
