// Stand-in for UnityEngine.RaycastHit: what a physics cast hit.
namespace UnityEngine
{
    /// <summary>Result of a cast (never filled: nothing is hit).</summary>
    public struct RaycastHit
    {
        public Collider collider { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }
    }
}
