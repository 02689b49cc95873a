// Stand-in for UnityEngine.ControllerColliderHit: a CharacterController's collision (never raised here).
namespace UnityEngine
{
    /// <summary>What a CharacterController ran into during a move.</summary>
    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }

        public Vector3 normal { get; internal set; }

        public Vector3 moveDirection { get; internal set; }
    }
}
