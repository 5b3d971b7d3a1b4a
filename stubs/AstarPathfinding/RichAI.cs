// Stand-in for A* Pathfinding Project's RichAI (Pathfinding): each frame it moves its transform straight toward
// destination at maxSpeed, turning to face the movement; reachedDestination when within endReachedDistance.
using System;
using UnityEngine;

namespace Pathfinding
{
    public class RichAI : MonoBehaviour
    {
        public float maxSpeed = 3f;
        public float endReachedDistance = 0.2f;
        public bool canMove = true;
        public bool canSearch = true;

        /// <summary>Where the agent walks; infinity until one is set.</summary>
        public Vector3 destination = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);

        /// <summary>Movement of the last frame per second (zero when standing).</summary>
        public Vector3 velocity { get; private set; }

        public bool reachedDestination => HasDestination && Vector3.Distance(transform.position, destination) <= endReachedDistance;

        private bool HasDestination => !float.IsInfinity(destination.x);

        /// <summary>The way is a straight line, so a search only has to accept the current destination.</summary>
        public void SearchPath()
        {
            velocity = Vector3.zero;
        }

        private void Update()
        {
            Vector3 offset = destination - transform.position;
            float distance = offset.magnitude;
            if (!canMove || !HasDestination || distance <= 0f)
            {
                velocity = Vector3.zero;
                return;
            }

            float deltaTime = Time.deltaTime;
            Vector3 move = offset * (Math.Min(maxSpeed * deltaTime, distance) / distance);
            transform.position += move;
            velocity = move / deltaTime;
            // Faces the way it walks (on the ground plane); too short a horizontal way leaves the facing as it is.
            if (offset.x * offset.x + offset.z * offset.z > 1e-6f)
            {
                transform.rotation = Quaternion.LookRotation(new Vector3(offset.x, 0f, offset.z));
            }
        }
    }
}
