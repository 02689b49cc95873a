// Replacement for NGUI: a scroll view that can go back to its start.
using UnityEngine;

/// <summary>Holds scrolled content; <see cref="ResetPosition"/> returns it to where it was on awake.</summary>
public class UIScrollView : MonoBehaviour
{
    private Vector3 mStart;

    /// <summary>Moves the content back to its start position.</summary>
    public void ResetPosition()
    {
        transform.localPosition = mStart;
    }

    private void Awake()
    {
        mStart = transform.localPosition;
    }
}
