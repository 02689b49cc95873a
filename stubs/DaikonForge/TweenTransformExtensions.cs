// Replacement for DaikonForge.Tween's Transform extensions: TweenMoveTo.
using UnityEngine;

namespace DaikonForge.Tween
{
    public static class TweenTransformExtensions
    {
        /// <summary>A tween (not yet playing) that moves the transform from where it is at Play to endPosition.</summary>
        public static Tween<Vector3> TweenMoveTo(this Transform transform, Vector3 endPosition, bool useLocalPosition = false)
        {
            Tween<Vector3> tween = new Tween<Vector3>().SetEndValue(endPosition);
            tween.StartValueGetter = () => useLocalPosition ? transform.localPosition : transform.position;
            return tween.OnExecute(value =>
            {
                if (useLocalPosition)
                {
                    transform.localPosition = value;
                }
                else
                {
                    transform.position = value;
                }
            });
        }
    }
}
