// Stand-in for AstarPath (A* Pathfinding): the scene's path finder settings; paths come from Seeker.
using UnityEngine;

/// <summary>The active path finder of the scene.</summary>
public class AstarPath : MonoBehaviour
{
    /// <summary>The one in the loaded scene, set when it wakes.</summary>
    public static AstarPath active;

    public bool showGraphs = true;
    public PathLog logPathResults = PathLog.Normal;

    private void Awake()
    {
        active = this;
    }

    private void OnDestroy()
    {
        if (active == this)
        {
            active = null;
        }
    }
}
