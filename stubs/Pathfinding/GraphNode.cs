// Stand-in for Pathfinding.GraphNode (A* Pathfinding): a node of a graph.
namespace Pathfinding
{
    /// <summary>A graph node at position.</summary>
    public abstract class GraphNode
    {
        public Int3 position;
    }
}
