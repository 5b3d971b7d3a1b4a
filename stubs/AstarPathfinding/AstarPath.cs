// Stand-in for A* Pathfinding Project's AstarPath (global namespace) with NNConstraint and NNInfo (Pathfinding):
// the walkable ground is a list of boxes set on the AstarPath component in the scene file (or all ground when the
// list is empty); GetNearest returns the nearest point on that ground.
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    /// <summary>The scene's AstarPath, set when it wakes.</summary>
    public static AstarPath active;

    /// <summary>Walkable ground boxes (scene file: "walkableAreas": [{"center":[x,y,z],"size":[x,y,z],"tag":0}]).</summary>
    public List<WalkableArea> walkableAreas = new List<WalkableArea>();

    private void Awake()
    {
        active = this;
    }

    private void OnDestroy()
    {
        if (ReferenceEquals(active, this))
        {
            active = null;
        }
    }

    public NNInfo GetNearest(Vector3 position)
    {
        return GetNearest(position, null);
    }

    /// <summary>
    /// The nearest point on the walkable areas that the constraint's tag mask allows, measured in 3D or on the XZ
    /// plane (distanceXZ). Without areas all ground is walkable and the position itself is returned.
    /// </summary>
    public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
    {
        if (walkableAreas == null || walkableAreas.Count == 0)
        {
            return new NNInfo(position);
        }

        bool found = false;
        float bestDistance = float.MaxValue;
        Vector3 best = position;
        foreach (var area in walkableAreas)
        {
            if (area == null || (constraint != null && !constraint.SuitableTag(area.tag)))
            {
                continue;
            }

            Vector3 point = area.ClosestPoint(position);
            float dx = point.x - position.x;
            float dy = constraint != null && constraint.distanceXZ ? 0f : point.y - position.y;
            float dz = point.z - position.z;
            float distance = dx * dx + dy * dy + dz * dz;
            if (distance < bestDistance)
            {
                bestDistance = distance;
                best = point;
                found = true;
            }
        }

        return found ? new NNInfo(best) : new NNInfo(position);
    }
}

namespace Pathfinding
{
    /// <summary>One walkable box of ground with its tag (0 = basic ground).</summary>
    [Serializable]
    public class WalkableArea
    {
        public Vector3 center;
        public Vector3 size;
        public int tag;

        public Vector3 ClosestPoint(Vector3 p)
        {
            return new Vector3(
                Math.Clamp(p.x, center.x - size.x / 2f, center.x + size.x / 2f),
                Math.Clamp(p.y, center.y - size.y / 2f, center.y + size.y / 2f),
                Math.Clamp(p.z, center.z - size.z / 2f, center.z + size.z / 2f));
        }
    }

    public class NNConstraint
    {
        /// <summary>Bit mask of allowed tags (bit n allows tag n); all tags by default.</summary>
        public int tags = -1;

        /// <summary>Measure distance on the XZ plane only.</summary>
        public bool distanceXZ;

        public bool SuitableTag(int tag)
        {
            return ((tags >> tag) & 1) != 0;
        }
    }

    public struct NNInfo
    {
        public readonly Vector3 position;

        public NNInfo(Vector3 position)
        {
            this.position = position;
        }
    }
}
