// Replacement for DaikonForge.Tween.StandardEasing: the linear easing tweens use.
namespace DaikonForge.Tween.StandardEasing
{
    /// <summary>Linear easing: progress unchanged.</summary>
    public static class Linear
    {
        public static float Ease(float t) => t;
    }
}
