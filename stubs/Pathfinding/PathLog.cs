// Stand-in for PathLog (A* Pathfinding): how much the path finder logs.
public enum PathLog
{
    Normal,
    OnlyErrors,
}
