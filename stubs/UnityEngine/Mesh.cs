// Stand-in for UnityEngine.Mesh: vertex and triangle arrays, kept only (nothing is drawn).
namespace UnityEngine
{
    /// <summary>Geometry: vertices and triangle indices.</summary>
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public int[] triangles { get; set; } = new int[0];
    }
}
