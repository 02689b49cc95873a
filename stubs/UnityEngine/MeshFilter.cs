// Stand-in for UnityEngine.MeshFilter: holds the mesh a renderer draws.
namespace UnityEngine
{
    /// <summary>Holds a GameObject's mesh.</summary>
    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
