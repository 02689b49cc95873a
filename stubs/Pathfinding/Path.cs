// Stand-in for Pathfinding.Path (A* Pathfinding): a computed path as nodes and as points.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>A computed path.</summary>
    public class Path
    {
        /// <summary>Nodes passed, in order.</summary>
        public List<GraphNode> path = new List<GraphNode>();

        /// <summary>Points to walk, in order.</summary>
        public List<Vector3> vectorPath = new List<Vector3>();
    }
}
