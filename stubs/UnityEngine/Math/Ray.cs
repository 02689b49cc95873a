// Stand-in for UnityEngine.Ray: an origin and a unit direction.
namespace UnityEngine
{
    /// <summary>Half-line from origin along direction.</summary>
    public struct Ray
    {
        private Vector3 mDirection;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            mDirection = direction.normalized;
        }

        public Vector3 origin { get; set; }

        /// <summary>Always stored normalised.</summary>
        public Vector3 direction
        {
            get { return mDirection; }
            set { mDirection = value.normalized; }
        }
    }
}
