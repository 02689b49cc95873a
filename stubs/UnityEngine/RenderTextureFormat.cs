// Stand-in for UnityEngine.RenderTextureFormat: pixel format of a render texture.
namespace UnityEngine
{
    /// <summary>Render texture pixel format.</summary>
    public enum RenderTextureFormat
    {
        Default = 7
    }
}
