// Stand-in for UnityEngine.Texture2D: a blank image asset.
namespace UnityEngine
{
    /// <summary>An image asset (blank: no image files are loaded).</summary>
    public class Texture2D : Texture
    {
    }
}
