// Stand-in for UnityEngine.FilterMode: texture filtering, kept only.
namespace UnityEngine
{
    /// <summary>Texture filtering.</summary>
    public enum FilterMode
    {
        Bilinear = 1
    }
}
