// Replacement for DaikonForge.Tween.TweenCallback: called when a tween ends.
namespace DaikonForge.Tween
{
    public delegate void TweenCallback(TweenBase sender);
}
