// Stand-in for UnityEngine.Texture: an image's size and filtering, kept only.
namespace UnityEngine
{
    /// <summary>Base of textures (no pixels are kept).</summary>
    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }
}
