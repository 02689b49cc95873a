// Stand-in for UnityEngine.BoxCollider: a box shape (centre and size), kept as values.
namespace UnityEngine
{
    /// <summary>A box collision shape in local space.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>The box moved to world space (scaled by the transform's local scale, rotation ignored).</summary>
        public override Bounds bounds
        {
            get { return new Bounds(transform.localToWorldMatrix.MultiplyPoint3x4(center), Vector3.Scale(size, transform.localScale)); }
        }
    }
}
