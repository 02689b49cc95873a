// Stand-in for UnityEngine.Ray: a half-line to cast; a ray hits nothing here, so it keeps neither end.
namespace UnityEngine
{
    /// <summary>Half-line from origin along direction.</summary>
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
        }
    }
}
