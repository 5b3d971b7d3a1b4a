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
        public bool enableRotation = true;

        /// <summary>Where the agent walks; infinity until one is set.</summary>
        public Vector3 destination = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);

        /// <summary>Movement of the last frame per second (zero when standing).</summary>
        public Vector3 velocity { get; private set; }

        /// <summary>Straight-line distance to destination.</summary>
        public float remainingDistance => HasDestination ? Distance(transform.position, destination) : float.PositiveInfinity;

        public bool reachedDestination => HasDestination && remainingDistance <= endReachedDistance;

        private bool HasDestination => !float.IsInfinity(destination.x) && !float.IsNaN(destination.x);

        /// <summary>The way is a straight line, so a search only has to accept the current destination.</summary>
        public void SearchPath()
        {
            velocity = Vector3.zero;
        }

        private void Update()
        {
            if (!canMove || !HasDestination)
            {
                velocity = Vector3.zero;
                return;
            }

            float deltaTime = Time.deltaTime;
            Vector3 position = transform.position;
            Vector3 offset = new Vector3(destination.x - position.x, destination.y - position.y, destination.z - position.z);
            float distance = Distance(position, destination);
            if (distance <= 0f || deltaTime <= 0f)
            {
                velocity = Vector3.zero;
                return;
            }

            float step = Math.Min(maxSpeed * deltaTime, distance);
            float k = step / distance;
            Vector3 move = new Vector3(offset.x * k, offset.y * k, offset.z * k);
            transform.position = new Vector3(position.x + move.x, position.y + move.y, position.z + move.z);
            velocity = new Vector3(move.x / deltaTime, move.y / deltaTime, move.z / deltaTime);
            // Faces the way it walks (on the ground plane); too short a horizontal way leaves the facing as it is.
            if (enableRotation && offset.x * offset.x + offset.z * offset.z > 1e-6f)
            {
                transform.rotation = Quaternion.LookRotation(new Vector3(offset.x, 0f, offset.z));
            }
        }

        private static float Distance(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z;
            return (float) Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }
    }
}
