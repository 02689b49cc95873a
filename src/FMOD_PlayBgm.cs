/*
 * Ties the manager's single background-music track to this component's lifetime. When StartPlay is
 * set, SoundName starts on enable and on start. The track stops with StopMode on disable, and the
 * manager is cleared on destroy.
 */
using UnityEngine;

public class FMOD_PlayBgm : MonoBehaviour
{
    public string SoundName;
    public FMOD.Studio.STOP_MODE StopMode;
    public bool StartPlay = true;

    #region CallBack
    private void Start()
    {
        if (StartPlay)
        {
            // OnEnable runs before Start, so this restarts the track already begun there. PlayBgm
            // itself also stops any current track first.
            Singleton<FModAudioManager>.instance.StopBgm(StopMode);
            Singleton<FModAudioManager>.instance.PlayBgm(SoundName);
        }
    }

    private void OnDestroy()
    {
        Singleton<FModAudioManager>.instance.Clear();
    }

    private void OnEnable()
    {
        if (StartPlay)
        {
            Singleton<FModAudioManager>.instance.PlayBgm(SoundName);
        }
    }
    private void OnDisable()
    {
        Singleton<FModAudioManager>.instance.StopBgm(StopMode);
    }
    #endregion CallBack

    #region Method
    public void Play()
    {
        Singleton<FModAudioManager>.instance.PlayBgm(SoundName);
    }

    public void Stop()
    {
        Singleton<FModAudioManager>.instance.StopBgm(StopMode);
    }
    #endregion Method
}
