// Replacement for DaikonForge.Tween.TweenBase: the untyped part of a tween that TweenManager ticks.
namespace DaikonForge.Tween
{
    /// <summary>A tween that runs over frames.</summary>
    public abstract class TweenBase
    {
        /// <summary>Advances by dt seconds; true once the tween has ended.</summary>
        internal abstract bool Tick(float dt);
    }
}
