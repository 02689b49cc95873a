// Stand-in for UnityEngine.QualitySettings: render quality values, kept only.
namespace UnityEngine
{
    /// <summary>Render quality settings (held; nothing renders).</summary>
    public static class QualitySettings
    {
        public static float shadowDistance { get; set; } = 150f;
    }
}
