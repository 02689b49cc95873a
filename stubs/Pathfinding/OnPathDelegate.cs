// Stand-in for Pathfinding.OnPathDelegate (A* Pathfinding): called when a path is ready.
namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);
}
