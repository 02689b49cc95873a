// Stand-in for UnityEngine.RenderTexture: a render target of a size (nothing is rendered into it).
namespace UnityEngine
{
    /// <summary>A texture that can be rendered into; keeps its size and format.</summary>
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; set; }

        public RenderTextureFormat format { get; set; }

        /// <summary>A render texture of that size for short use (a new one each time).</summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return new RenderTexture(width, height, depthBuffer, format);
        }

        /// <summary>Gives back a temporary texture; it is not used again.</summary>
        public static void ReleaseTemporary(RenderTexture temp)
        {
            temp?.Release();
        }

        /// <summary>Frees the (non-existent) GPU memory.</summary>
        public void Release()
        {
        }
    }
}
