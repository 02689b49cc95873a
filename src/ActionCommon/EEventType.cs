/*
 * Gives each action event kind an integer by its position in the list, since no member sets its
 * own value.
 */
namespace ActionCommon
{
    /// <summary>
    /// Kind of an action event (EventData.EventType).
    /// </summary>
    public enum EEventType
    {
        /// <summary>
        /// PlayEffect is 0 and each later member is one more, so TimeScale is 35. Inserting or
        /// moving a member changes the value of every member after it.
        /// </summary>
        PlayEffect,
        ShowEffect,
        HideEffect,
        PlaySound,
        StatusOn,
        StatusOff,
        SetVelocity,
        SetVelocity_X,
        SetVelocity_Y,
        SetVelocity_Z,
        SetDirection,
        ExeScript,
        SetGravity,
        AddUnit,
        ForceRushRange,
        RemoveMyself,
        SetColor,
        PickUp,
        Scale,
        CameraEffect,
        ListTargets,
        FaceTargets,
        Chat,
        SetMaterial,
        FollowParent,
        CameraShake,
        SetOutlineSkin,
        ResetNormalSkin,
        ForceRush,
        ForceStop,
        NewListTarget,
        ShowSkin,
        SetDirectSpeed,
        RushToTarget,
        CameraAnimation,
        TimeScale,
    }
}
