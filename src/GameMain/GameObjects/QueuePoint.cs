/*
 * Lays out customer queue positions from this object's children, filling the gap between each pair
 * of consecutive children with evenly spaced points about QueueSpace apart. Customers are kept in
 * join order and the n-th customer stands at the n-th position, so when one leaves, everyone
 * behind gets a position one step closer to the front on the next GetQueuePos call. The queue
 * holds at most as many customers as there are positions.
 */
using System.Collections.Generic;
using System.Linq;
using GameMain.Entities;
using GameMain.Managers;
using UnityEngine;

namespace GameMain.GameObjects
{
    public class QueuePoint : MonoBehaviour
    {
        public float QueueSpace=1;
        private List<Vector3> _queuePointList;
        private List<EntityCustomer> _queueCustomers;

        private void Awake()
        {
            _queuePointList = new List<Vector3>();
            _queueCustomers = new List<EntityCustomer>();
            var root = transform;
            for (int i = 0; i < root.childCount; i++)
            {
                var q = root.GetChild(i);
                if (q != null)
                {
                    if (i == 0)
                    {
                        _queuePointList.Add(q.position);
                    }
                    else
                    {
                        if (i >= 1)
                        {
                            var nowPos = q.position;
                            var perPos=root.GetChild(i-1).position;
                            // Gap is split into c segments with c-1 inserted points: a 3.5-unit
                            // gap with spacing 1 gives c 3 and points at one third and two thirds;
                            // gaps under twice the spacing get no inserted points.
                            var c = Mathf.FloorToInt((nowPos - perPos).magnitude / QueueSpace);
                            for (int j = 1; j < c; j++)
                            {
                                _queuePointList.Add(Vector3.Lerp(perPos,nowPos,j/(float)c));
                            }
                        }
                        _queuePointList.Add(q.position);
                    }
                    
                }
            }
        }
        
        public bool InQueue(EntityCustomer customer)
        {
            return _queueCustomers.Contains(customer);
        }

        public int GetQueueCount()
        {
            return _queueCustomers.Count;
        }
        
        public bool IsQueueFull()
        {
            // Callers should check this before JoinQueue, which indexes the position list by the
            // new queue length.
            return _queueCustomers.Count >= _queuePointList.Count;
        }
        
        public Vector3 GetQueuePos(EntityCustomer entityCustomer)
        {
            // Position follows the customer's current index, so it moves forward as people ahead
            // are removed.
            var index = _queueCustomers.IndexOf(entityCustomer);
            return _queuePointList[index];
        }
        
        public Vector3 JoinQueue(EntityCustomer entityCustomer)
        {
            _queueCustomers.Add(entityCustomer);
            var count = _queueCustomers.Count;
            return _queuePointList[count - 1];
        }

        public bool IsFirstCustomer(EntityCustomer entityCustomer)
        {
            // First throws on an empty queue, so the queue must hold at least one customer.
            return _queueCustomers.First() == entityCustomer;
        }

        public void RemoveFromQueue(EntityCustomer entityCustomer)
        {
            if (_queueCustomers.Contains(entityCustomer))
            {
                _queueCustomers.Remove(entityCustomer);
            }
        }

        /// <summary>
        /// Returns the direction from the next position back toward this one, which points toward
        /// the front; the last position reuses the last two points, and a one-point queue faces
        /// Vector3.forward.
        /// </summary>
        public Vector3 GetQueueForward(EntityCustomer entityCustomer)
        {
            int index = _queueCustomers.IndexOf(entityCustomer);
            if (_queuePointList.Count > 1)
            {
                if (index < _queuePointList.Count - 1)
                {
                    return _queuePointList[index] - _queuePointList[index + 1];
                }
                else
                {
                    return _queuePointList[_queuePointList.Count - 2] - _queuePointList[_queuePointList.Count - 1];
                }
            }
            else
            {
                return Vector3.forward;
            }
        }
    }
}
