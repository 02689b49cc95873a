// Stand-in for FMOD_StudioEventEmitter (legacy Studio integration): a component that plays the event at path.
using FMOD.Studio;
using UnityEngine;

/// <summary>Plays one event instance from this object.</summary>
public class FMOD_StudioEventEmitter : MonoBehaviour
{
    public string path = "";
    private EventInstance mEvent;

    /// <summary>Makes the instance from path if needed and starts it.</summary>
    public void StartEvent()
    {
        if (mEvent == null)
        {
            mEvent = FMOD_StudioSystem.instance.GetEvent(path);
        }
        Play();
    }

    /// <summary>Starts (or restarts) the current instance.</summary>
    public void Play()
    {
        if (mEvent != null)
        {
            mEvent.set3DAttributes(UnityUtil.to3DAttributes(transform.position));
            mEvent.start();
        }
    }

    /// <summary>Stops and releases the current instance.</summary>
    public void OnDestroy()
    {
        if (mEvent != null)
        {
            mEvent.stop(STOP_MODE.IMMEDIATE);
            mEvent.release();
            mEvent = null;
        }
    }
}
