// Stand-in for A* Pathfinding Project's GraphUpdateScene (Pathfinding): Apply marks the area as applied to the
// navigation graph and logs it; the stand-in's ground (AstarPath.walkableAreas) is not changed.
using UnityEngine;

namespace Pathfinding
{
    public class GraphUpdateScene : MonoBehaviour
    {
        /// <summary>True once Apply has run.</summary>
        public bool HasBeenApplied { get; private set; }

        public void Apply()
        {
            HasBeenApplied = true;
            Debug.Log("GraphUpdateScene applied: " + name);
        }
    }
}
