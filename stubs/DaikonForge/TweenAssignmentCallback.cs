// Replacement for DaikonForge.Tween.TweenAssignmentCallback: called each frame with the tween's current value.
namespace DaikonForge.Tween
{
    public delegate void TweenAssignmentCallback<T>(T value);
}
