// Stand-in for UnityEngine.Bounds: an axis-aligned box; only its half size is read.
namespace UnityEngine
{
    /// <summary>Axis-aligned bounding box.</summary>
    public struct Bounds
    {
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            extents = size * 0.5f;
        }
    }
}
