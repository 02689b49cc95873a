// Stand-in for UnityEngine.RenderSettings: scene render values, kept only.
namespace UnityEngine
{
    /// <summary>Scene render settings (held; no skybox is loaded, so it starts null).</summary>
    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }
}
