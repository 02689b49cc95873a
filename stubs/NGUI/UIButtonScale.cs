// Replacement for NGUI: scales its object up while pressed.
using UnityEngine;

/// <summary>While enabled, tweens its object to <see cref="pressed"/> times its first scale on press and back on release.</summary>
public class UIButtonScale : MonoBehaviour
{
    /// <summary>Scale factor while pressed.</summary>
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);

    /// <summary>Length of the scale tween in seconds.</summary>
    public float duration = 0.2f;

    private Vector3 mScale;
    private bool mStarted;

    private void OnPress(bool isPressed)
    {
        if (!enabled)
        {
            return;
        }
        if (!mStarted)
        {
            mStarted = true;
            mScale = transform.localScale;
        }
        TweenScale.Begin(gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : mScale);
    }
}
