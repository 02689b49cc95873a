// Stand-in for Pathfinding.ABPath (A* Pathfinding): a path from a start point to an end point.
namespace Pathfinding
{
    /// <summary>Path from a start point to an end point.</summary>
    public class ABPath : Path
    {
    }
}
