// Stand-in for UnityEngine.Graphics: GPU copies; nothing renders here.
namespace UnityEngine
{
    /// <summary>Drawing calls (no GPU: they do nothing).</summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
        }
    }
}
