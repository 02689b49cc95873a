// Stand-in for UnityEngine.CharacterController: a capsule mover; with no colliders a move goes all the way.
namespace UnityEngine
{
    /// <summary>Capsule-shaped mover.</summary>
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        public float skinWidth { get; set; } = 0.08f;

        public float stepOffset { get; set; } = 0.3f;

        public float slopeLimit { get; set; } = 45f;

        /// <summary>Moves the transform by motion (nothing blocks it).</summary>
        public void Move(Vector3 motion)
        {
            transform.position = transform.position + motion;
        }
    }
}
