/*
 * Holds a serialized list of queue points and disables itself on Awake, so it serves only as data.
 */
using System.Collections.Generic;
using GameMain.GameObjects;
using UnityEngine;

namespace GameMain.Path
{
    public class QueuePointCreator : MonoBehaviour
    {
        public List<QueuePoint> QueuePointGroups = new List<QueuePoint>();

        private void Awake()
        {
            enabled = false;
        }

    }
}
