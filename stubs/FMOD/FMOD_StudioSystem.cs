// Stand-in for FMOD_StudioSystem (legacy Studio integration): makes event instances and plays one-shots.
using FMOD.Studio;
using UnityEngine;

/// <summary>The Studio system; its events start as instances do.</summary>
public class FMOD_StudioSystem
{
    private static FMOD_StudioSystem sInstance;

    public static FMOD_StudioSystem instance => sInstance ?? (sInstance = new FMOD_StudioSystem());

    /// <summary>A new instance of the event, not started; null for an empty path.</summary>
    public EventInstance GetEvent(string path) => string.IsNullOrEmpty(path) ? null : new EventInstance(path);

    /// <summary>Starts the event at position; it releases itself when done.</summary>
    public void PlayOneShot(string path, Vector3 position)
    {
        EventInstance e = GetEvent(path);
        if (e != null)
        {
            e.set3DAttributes(UnityUtil.to3DAttributes(position));
            e.start();
        }
    }

    public void PlayOneShot(string path) => PlayOneShot(path, Vector3.zero);
}
