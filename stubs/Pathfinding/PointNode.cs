// Stand-in for Pathfinding.PointNode (A* Pathfinding): a point-graph node made from a scene object.
using UnityEngine;

namespace Pathfinding
{
    /// <summary>Node standing where gameObject stands (gameObject may be null).</summary>
    public class PointNode : GraphNode
    {
        public GameObject gameObject;
    }
}
