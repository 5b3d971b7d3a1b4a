// Stand-in for A* Pathfinding Project's AstarPath (global namespace) with NNConstraint and NNInfo (Pathfinding):
// the walkable ground is a list of boxes set on the AstarPath component in the scene file; GetNearest returns the
// nearest point on that ground.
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

    public NNInfo GetNearest(Vector3 position, NNConstraint constraint = null)
    {
        // The nearest point on the areas whose tag the constraint allows, in 3D or on the XZ plane (distanceXZ);
        // the position itself when none is allowed.
        float bestDistance = float.MaxValue;
        Vector3 best = position;
        foreach (var area in walkableAreas)
        {
            if (constraint != null && ((constraint.tags >> area.tag) & 1) == 0)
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
            }
        }

        return new NNInfo(best);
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
        /// <summary>Bit mask of allowed tags (bit n allows tag n).</summary>
        public int tags = -1;

        /// <summary>Measure distance on the XZ plane only.</summary>
        public bool distanceXZ;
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
