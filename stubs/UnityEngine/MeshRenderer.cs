// Stand-in for UnityEngine.MeshRenderer: a renderer of a static mesh (values only).
namespace UnityEngine
{
    /// <summary>Renderer of a static mesh.</summary>
    public class MeshRenderer : Renderer
    {
    }
}
