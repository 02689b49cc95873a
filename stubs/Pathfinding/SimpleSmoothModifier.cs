// Stand-in for Pathfinding.SimpleSmoothModifier (A* Pathfinding): path smoothing; a straight path needs none.
using UnityEngine;

namespace Pathfinding
{
    /// <summary>Smoothing modifier of a Seeker; paths are straight, so it leaves them as they are.</summary>
    public class SimpleSmoothModifier : MonoBehaviour
    {
    }
}
