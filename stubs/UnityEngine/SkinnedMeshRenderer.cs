// Stand-in for UnityEngine.SkinnedMeshRenderer: a renderer of a skinned mesh, holding its bones.
namespace UnityEngine
{
    /// <summary>Renderer of a mesh deformed by bones.</summary>
    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];

        public bool updateWhenOffscreen { get; set; }
    }
}
