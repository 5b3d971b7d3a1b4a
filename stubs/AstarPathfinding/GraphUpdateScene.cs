// Stand-in for A* Pathfinding Project's GraphUpdateScene (Pathfinding): Apply logs that the area was applied to the
// navigation graph; the stand-in's ground (AstarPath.walkableAreas) is not changed.
using UnityEngine;

namespace Pathfinding
{
    public class GraphUpdateScene : MonoBehaviour
    {
        public void Apply()
        {
            Debug.Log("GraphUpdateScene applied: " + name);
        }
    }
}
