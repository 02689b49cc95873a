/*
 * Plays the FMOD one-shot at EventPath at this object's position when the UI sends the chosen
 * event message. Only the handler matching EventType reacts, so one component covers one event.
 */
using UnityEngine;

public class FMOD_UIPlayEvent : MonoBehaviour
{
    #region 参数
    public string EventPath = string.Empty;
    public enum EEvent : int
    {
        OnClick = 0,
        OnHover,
        OnSelect,
        OnPress
    }

    public EEvent EventType = EEvent.OnClick;
    #endregion

    #region 事件回调
    private void OnClick()
    {
        if (EventType == EEvent.OnClick)
        {
            FMOD_StudioSystem.instance.PlayOneShot(EventPath, transform.position);
        }
    }

    private void OnHover(bool isOver)
    {
        // For hover, the sound plays when the pointer leaves (isOver false), not when it enters.
        if (EventType == EEvent.OnHover && isOver == false)
        {
            FMOD_StudioSystem.instance.PlayOneShot(EventPath, transform.position);
        }
    }

    private void OnSelect(bool selected)
    {
        if (EventType == EEvent.OnSelect && selected)
        {
            FMOD_StudioSystem.instance.PlayOneShot(EventPath, transform.position);
        }
    }

    private void OnPress(bool isPressed)
    {
        // Plays on press down only; the release call passes false.
        if (EventType == EEvent.OnPress && isPressed)
        {
            FMOD_StudioSystem.instance.PlayOneShot(EventPath, transform.position);
        }
    }
    #endregion
}
