using UnityEngine;

/// <summary>
/// Turns a horizontal swipe on its object into a paging event: when a drag ends farther than
/// threshold from where the press began, OnReverseTrigger gets the direction the finger moved.
/// </summary>
public class UIDirDragScroll : MonoBehaviour
{
    public enum Dir
    {
        Left,
        Right,
    }

    public delegate void DirDelegate(Dir dir);

    public DirDelegate OnReverseTrigger;

    /// <summary>Horizontal distance, in UI units, a drag must cover to count.</summary>
    public float threshold = 50f;

    private float mDragX;

    private void OnPress(bool pressed)
    {
        if (pressed)
        {
            mDragX = 0f;
        }
        else if (Mathf.Abs(mDragX) >= threshold && OnReverseTrigger != null)
        {
            OnReverseTrigger(mDragX < 0f ? Dir.Left : Dir.Right);
        }
    }

    private void OnDrag(Vector2 delta)
    {
        mDragX += delta.x;
    }
}
