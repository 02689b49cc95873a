// Stand-in for ISRTSCamera (RTS camera plug-in): input switches as plain values; while following, sits on the target each LateUpdate.
using UnityEngine;

/// <summary>Strategy-view camera rig.</summary>
public class ISRTSCamera : MonoBehaviour
{
    public bool keyBoardControl = true;
    private bool mMouseDrag = true;
    private bool mMouseScroll = true;
    private bool mTouch = true;
    private Transform mFollowTarget;

    public void MouseDragControl(bool enable)
    {
        mMouseDrag = enable;
    }

    public void MouseScrollControl(bool enable)
    {
        mMouseScroll = enable;
    }

    public void TouchControl(bool enable)
    {
        mTouch = enable;
    }

    /// <summary>Follows target from now on.</summary>
    public void Follow(Transform target)
    {
        mFollowTarget = target;
    }

    private void LateUpdate()
    {
        if (mFollowTarget != null)
        {
            transform.position = mFollowTarget.position;
        }
    }
}
