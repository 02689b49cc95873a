// Stand-in for UnityEngine.Collider: a collision shape, kept as values (no physics runs).
namespace UnityEngine
{
    /// <summary>A collision shape on a GameObject.</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>World-space box around the shape (a point at the transform for a bare collider).</summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }
}
